using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the lesson of the controller's curriculumLevel from the controller's curriculum XML:
///   &lt;Curriculum&gt;&lt;Level number="1"&gt;
///     &lt;Actions&gt;&lt;Action type="..."/&gt;...&lt;/Actions&gt;               run first
///     &lt;Questions&gt;&lt;Question class="FPLVOQuestion"&gt;                one after the other
///       &lt;Actions&gt;...&lt;/Actions&gt;                                   run when the question is asked
///       &lt;OnCA&gt;&lt;Actions&gt;...&lt;/Actions&gt;&lt;/OnCA&gt;                 run on a correct answer
///       &lt;OnWA&gt;&lt;Actions&gt;...&lt;/Actions&gt;&lt;/OnWA&gt;                 run on a wrong answer
///     &lt;/Question&gt;&lt;/Questions&gt;
///     &lt;Inactivities delay="10"&gt;&lt;Actions&gt;...&lt;/Actions&gt;&lt;/Inactivities&gt;   run when no answer comes for that long
///   &lt;/Level&gt;&lt;/Curriculum&gt;
/// Actions run one at a time through the controller, each one started when the one before reports
/// OnActionComplete.
/// </summary>
public class BELVONIACurriculum {

	private delegate void ActionsCompleteDelegate();

	private BELVONIACurriculumController _controller;
	private BELVONIATag _curriculumTag;
	private List<BELVONIATag> _questionTags;
	private int _questionIndex = -1;
	private BELVONIATag _currentQuestionTag;
	private BELVONIAQuestion _currentQuestion;

	private bool _started;
	private bool _waitingForAnswer;
	private float _inactiveTime;

	private List<BELVONIATag> _actions;
	private int _actionIndex;
	private ActionsCompleteDelegate _onActionsComplete;
	private bool _startingAction;
	private bool _actionCompletedWhileStarting;
	private bool _runningAnswerActions;

	public BELVONIACurriculum(BELVONIACurriculumController controller) {
		_controller = controller;
		FPLXML xml = new FPLXML(controller.curriculumXMLText);
		foreach(BELVONIATag level in xml.Children["Curriculum"].ChildrenList["Level"]) {
			if(level.GetStringAttribute("number", "1") == controller.curriculumLevel.ToString()) {
				_curriculumTag = level;
			}
		}
		_questionTags = new List<BELVONIATag>();
		if(_curriculumTag.Children.ContainsKey("Questions")) {
			_questionTags = _curriculumTag.Children["Questions"].ChildrenList["Question"];
		}
	}

	public BELVONIAQuestion CurrentQuestion {
		get { return _currentQuestion; }
	}

	/// <summary>
	/// The lesson starts on the first update, once the controller holds this curriculum.
	/// </summary>
	public void Update() {
		if(!_started) {
			_started = true;
			RunActions(GetActions(_curriculumTag), NextQuestion);
			return;
		}
		if(_currentQuestion != null) {
			_currentQuestion.Update();
		}
		if(_waitingForAnswer) {
			BELVONIATag inactivities = _controller.GetInactivitesTag(_curriculumTag);
			if(inactivities != null) {
				_inactiveTime += Time.deltaTime;
				if(_inactiveTime >= inactivities.GetFloatAttribute("delay", 0)) {
					_waitingForAnswer = false;
					RunActions(GetActions(inactivities), WaitForAnswer);
				}
			}
		}
	}

	/// <summary>
	/// Answers the current question: its OnCA actions run when the option is correct, its OnWA
	/// actions when it is not. An answer given while earlier answer actions run cancels them.
	/// </summary>
	public void SelectOption(object selectedOption) {
		if(_currentQuestion == null || (!_waitingForAnswer && !_runningAnswerActions)) {
			return;
		}
		if(_runningAnswerActions) {
			_actions = null;
			_currentQuestion.OnCurriculumActionsCanceled();
		}
		_waitingForAnswer = false;
		_runningAnswerActions = true;
		if(_currentQuestion.CheckForCA(selectedOption)) {
			RunActions(_controller.GetCAActions(_currentQuestionTag), OnCAActionsComplete);
		} else {
			RunActions(_controller.GetWAActions(_currentQuestionTag), OnWAActionsComplete);
		}
	}

	public void OnActionComplete() {
		if(_actions == null) {
			return;
		}
		if(_startingAction) {
			_actionCompletedWhileStarting = true;
			return;
		}
		NextAction();
	}

	private void RunActions(List<BELVONIATag> actions, ActionsCompleteDelegate onComplete) {
		_actions = actions != null ? actions : new List<BELVONIATag>();
		_actionIndex = -1;
		_onActionsComplete = onComplete;
		NextAction();
	}

	/// <summary>
	/// Starts the actions one after the other for as long as each completes while it starts.
	/// </summary>
	private void NextAction() {
		do {
			_actionIndex++;
			if(_actionIndex >= _actions.Count) {
				ActionsCompleteDelegate onComplete = _onActionsComplete;
				_actions = null;
				_onActionsComplete = null;
				onComplete();
				return;
			}
			List<BELVONIATag> actions = _actions;
			_startingAction = true;
			_actionCompletedWhileStarting = false;
			_controller.StartExecuteAction(actions[_actionIndex]);
			_startingAction = false;
			if(_actions != actions) {
				return;
			}
		} while(_actionCompletedWhileStarting);
	}

	private void NextQuestion() {
		if(_currentQuestion != null) {
			_currentQuestion.Stop();
		}
		_questionIndex++;
		if(_questionIndex >= _questionTags.Count) {
			_currentQuestion = null;
			_controller.OnQuestionsComplete();
			_controller.OnCurriculumComplete();
			return;
		}
		_currentQuestionTag = _questionTags[_questionIndex];
		// The class attribute names the question's type (assembly-qualified when it lives elsewhere).
		Type questionType = Type.GetType(_currentQuestionTag.GetStringAttribute("class", "FPLVOQuestion"));
		_currentQuestion = (BELVONIAQuestion)Activator.CreateInstance(questionType, _currentQuestionTag, this);
		_controller.OnQuestionChanged();
		RunActions(GetActions(_currentQuestionTag), WaitForAnswer);
	}

	private void WaitForAnswer() {
		_waitingForAnswer = true;
		_inactiveTime = 0;
	}

	private void OnCAActionsComplete() {
		_runningAnswerActions = false;
		_currentQuestion.OnCurriculumActionsComplete();
		if(_currentQuestion.IsComplete()) {
			NextQuestion();
		} else {
			WaitForAnswer();
		}
	}

	private void OnWAActionsComplete() {
		_runningAnswerActions = false;
		_currentQuestion.OnCurriculumActionsComplete();
		WaitForAnswer();
	}

	private static List<BELVONIATag> GetActions(BELVONIATag tag) {
		if(tag.Children.ContainsKey("Actions") && tag.Children["Actions"].ChildrenList.ContainsKey("Action")) {
			return tag.Children["Actions"].ChildrenList["Action"];
		}
		return null;
	}
}
