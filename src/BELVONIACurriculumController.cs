/*
 * Runs curriculum actions given as tags: StartExecuteAction dispatches on each action's type
 * attribute. Every handled action eventually reports back through _curriculum.OnActionComplete, at
 * once, from a sound completion callback, or from Update once a repeated question has finished
 * being asked. The protected virtual handlers are hooks, and most base versions complete the
 * action immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BELVONIACurriculumController : MonoBehaviour {

	public TextAsset curriculumXMLText;
	protected BELVONIACurriculum _curriculum;
	private bool _waitingForQuestion;
	private BELVONIASoundChannel _currentSoundAsset;

	public int curriculumLevel = 1;
	
	// Use this for initialization
	protected virtual void Start () {
		_curriculum = new BELVONIACurriculum(this);
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		_curriculum.Update();
		
		// Esperamos a que la pregunta LOCUTADA termine para pasar a la siguiente accion.
		if(_waitingForQuestion && _curriculum.CurrentQuestion.IsAskComplete()) {
			_waitingForQuestion = false;
			_curriculum.OnActionComplete();
		}
	}
	
	public void StartExecuteAction(BELVONIATag action){
		// Detaches the previous sound's completion callback so that a sound still playing from an
		// earlier action cannot complete the new one.
		if(_currentSoundAsset != null){
			_currentSoundAsset.OnSoundPlaybackComplete = null;
			_currentSoundAsset = null;
		}
		ExecuteAction(action);
	}
	
	public virtual void ExecuteAction(BELVONIATag action) {
		string actionType = action.Attributes["type"];
		
		// Both spellings are accepted. A PlaySFX action matches none of the branches below, so it
		// also reaches the final else and reports completion at once, without waiting for the
		// sound.
		if(actionType == "PlaySFX" || actionType == "PlaySfx"){
			PlaySFX(action.Attributes["sound"]);
		}
		
		if(actionType == "PlaySound") {
			PlaySoundScript(action.Attributes["sound"]);
		} else if(actionType == "RepeatQuestion") {
			PlayQuestion();
		} else if(actionType == "PlayAnimation") {
			if(action.Attributes.ContainsKey("label")) {
				PlayAnimationAndLabel(action.Attributes["animation"], action.Attributes["label"]);
			} else {
				PlayAnimation(action.Attributes["animation"]);
			}
		} else if(actionType == "PlayAnimationAtPosition") {
			// Any coordinate missing from the tag stays 0.
			float x = 0, y = 0, z = 0;
			if(action.Attributes.ContainsKey("x")) {
				x = action.GetFloatAttribute("x");
			}
			if(action.Attributes.ContainsKey("y")) {
				y = action.GetFloatAttribute("y");
			}
			if(action.Attributes.ContainsKey("z")) {
				z = action.GetFloatAttribute("z");
			}
			PlayAnimationAtPosition(action.Attributes["animation"], new Vector3(x, y, z));
		} else if(actionType == "PlaySelectedOption"){
			PlaySelectedOption();
		} else if(actionType == "HighlightOptions"){
			HighlightOptions();
		} else if(actionType == "FlashCAOptions"){
			FlashCAOptions();
		} else if(actionType == "FlashAllOptions"){
			FlashAllOptions();
		} else if(actionType == "StretchSelectedWA"){
			StretchSelectedWA();
		} else {
			// Unknown action types complete immediately so the curriculum moves on.
			_curriculum.OnActionComplete();
		}
	}
	
	protected virtual void StretchSelectedWA(){
		_curriculum.OnActionComplete();
	}
	
	protected virtual void HighlightOptions(){
		_curriculum.OnActionComplete();
	}
	
	protected virtual void FlashCAOptions(){
		_curriculum.OnActionComplete();
	}
	
	protected virtual void FlashAllOptions(){
		_curriculum.OnActionComplete();
	}
	
	/// <summary>
	/// Unlike most base handlers this does not call OnActionComplete, so an override has to
	/// complete the action itself.
	/// </summary>
	protected virtual void PlaySelectedOption(){
		
	}
	
	protected virtual void PlayAnimation(string animation) {
		_curriculum.OnActionComplete();
	}
	
	protected virtual void PlayAnimationAndLabel(string animation, string label) {
		_curriculum.OnActionComplete();
	}
	
	protected virtual void PlayAnimationAtPosition(string animation, Vector3 position) {
		_curriculum.OnActionComplete();
	}
	
	protected virtual void PlayQuestion() {
		_curriculum.CurrentQuestion.Ask();
		_waitingForQuestion = true;
	}
	
	protected virtual void PlaySoundScript(string soundScript) {
		// The returned channel is kept so that StartExecuteAction can detach its callback when
		// another action starts.
		_currentSoundAsset = BELVONIASoundManager.Instance.PlaySoundScript(soundScript, BELVONIASoundManager.DEFAULT_SOUND_GROUP, BELVONIASoundChannel.Priorities.Normal, new BELVONIASoundChannel.OnPlaybackCompleteDelegate(OnSoundPlaybackComplete));
	}
	
	protected virtual void PlaySFX(string sfxName){
		_currentSoundAsset = BELVONIASoundManager.Instance.PlaySFX(sfxName, BELVONIASoundChannel.Priorities.Normal, new BELVONIASoundChannel.OnPlaybackCompleteDelegate(OnSfxPlaybackComplete));
	}
	
	private void OnSoundPlaybackComplete(BELVONIASoundChannel sender){
		_curriculum.OnActionComplete();
	}
	
	private void OnSfxPlaybackComplete(BELVONIASoundChannel sender){
		_curriculum.OnActionComplete();
	}
	
	public virtual void OnQuestionsComplete() {
	
	}
	
	public virtual void OnCurriculumComplete() {
		
	}
	
	public virtual void OnQuestionChanged() {
		
	}

	/// <summary>
	/// Returns null when there is no OnCA child; when there is one, its Actions child and Action
	/// list are looked up without checks, and GetWAActions does the same for OnWA.
	/// </summary>
	public virtual List<BELVONIATag> GetCAActions(BELVONIATag casTag) {
		if (casTag.Children.ContainsKey("OnCA"))
		{
			return casTag.Children["OnCA"].Children["Actions"].ChildrenList["Action"];
		}
		return null;
	}

	public virtual List<BELVONIATag> GetWAActions(BELVONIATag wasTag) {
		if (wasTag.Children.ContainsKey("OnWA"))
		{
			return wasTag.Children["OnWA"].Children["Actions"].ChildrenList["Action"];
		}
		return null;
	}

	public virtual BELVONIATag GetInactivitesTag(BELVONIATag curriculumTag) {
		if (curriculumTag.Children.ContainsKey("Inactivities"))
		{
			return curriculumTag.Children["Inactivities"];
		}
		return null;
	}

}
