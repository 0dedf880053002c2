/*
 * Question asked through a voice-over sound script: IsAskComplete reports true once the stored
 * channel stops playing, clearing it, and also when nothing was played.
 */
using UnityEngine;

public class FPLVOQuestion : BELVONIAQuestion {

	private BELVONIASoundChannel _waitingForSoundAsset;
	
	public FPLVOQuestion(BELVONIATag tag, BELVONIACurriculum curricullum) : base(tag, curricullum) {

	}
	
	protected void PlayVOScript(string voScript) {
		_waitingForSoundAsset = BELVONIASoundManager.Instance.PlaySoundScript(voScript);
	}
	
	public override bool IsAskComplete() {
		if(_waitingForSoundAsset != null) {
			if(!_waitingForSoundAsset.IsPlaying) {
				_waitingForSoundAsset = null;
				return true;
			} else {
				return false;
			}
		} else {
			return true;
		}
	}
}
