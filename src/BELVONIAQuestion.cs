/*
 * Base curriculum question holding its tag and curriculum, with no-op hooks and defaults of not
 * correct, ask not complete and question complete; subclasses that ask must override
 * IsAskComplete.
 */
using UnityEngine;

public class BELVONIAQuestion  {

	protected BELVONIATag _tag;
	protected BELVONIACurriculum _curricullum;

	public BELVONIAQuestion(BELVONIATag tag, BELVONIACurriculum curricullum) {
		_tag = tag;
		_curricullum = curricullum;
	}

	public virtual bool CheckForCA(object selectedOption) {
		return false;
	}

	public virtual bool IsCA(object selectedOption) {
		return false;
	}

	public virtual void Ask() {

	}

	public virtual bool IsAskComplete() {
		return false;
	}

	public virtual void Update() {

	}

	public virtual void Stop() {

	}

	public virtual bool IsComplete() {
		return true;
	}

	public virtual void OnCurriculumActionsComplete() {
	}
	
	public virtual void OnCurriculumActionsCanceled() {
	}
}
