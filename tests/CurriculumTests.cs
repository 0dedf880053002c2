/*
 * Tests for curriculum lessons and the brush. A RecordingController loads a lesson from the
 * Tests/curriculum text asset at a chosen level. It logs each played animation as a string, so the
 * order of actions can be compared, and counts completions. Questions are answered through
 * SelectOption on the controller's curriculum. The brush test sets up an orthographic camera with
 * one screen pixel per PX world unit, draws two mouse strokes over several frames, and checks the
 * stamps' active state through the undo stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Curriculum lessons, their questions, and the brush with its undo stack, on the engine stand-in's frame loop.
public class CurriculumTests : IDisposable
{
	readonly EngineTestScope _scope = new EngineTestScope();

	public void Dispose() { _scope.Dispose(); }

	// Answered right when the option is the tag's answer attribute.
	public class ColourQuestion : FPLVOQuestion
	{
		public ColourQuestion(BELVONIATag tag, BELVONIACurriculum curriculum) : base(tag, curriculum) { }

		/// <summary>
		/// An option that is not a string throws on the cast.
		/// </summary>
		public override bool CheckForCA(object selectedOption) { return (string)selectedOption == _tag.GetStringAttribute("answer"); }
	}

	public class RecordingController : BELVONIACurriculumController
	{
		public List<string> played = new List<string>();
		public int completions;

		/// <summary>
		/// Exposes the protected curriculum so tests can reach its current question and answer it.
		/// </summary>
		public BELVONIACurriculum Curriculum { get { return _curriculum; } }

		/// <summary>
		/// Each override logs the call before running the base version. The log holds the animation
		/// alone, the animation with ":" and its label, or the animation with "@" and its x
		/// position.
		/// </summary>
		protected override void PlayAnimation(string animation) { played.Add(animation); base.PlayAnimation(animation); }

		protected override void PlayAnimationAndLabel(string animation, string label) { played.Add(animation + ":" + label); base.PlayAnimationAndLabel(animation, label); }

		protected override void PlayAnimationAtPosition(string animation, Vector3 position) { played.Add(animation + "@" + position.x); base.PlayAnimationAtPosition(animation, position); }

		public override void OnCurriculumComplete() { completions++; }
	}

	static RecordingController StartLesson(int level)
	{
		GameObject go = new GameObject("lesson");
		// The object stays inactive while the text asset and level are set, because Unity runs a
		// component's Awake only once its object becomes active. The frame afterwards lets the
		// lesson start.
		go.SetActive(false);
		RecordingController controller = go.AddComponent<RecordingController>();
		controller.curriculumXMLText = (TextAsset)Resources.Load("Tests/curriculum");
		controller.curriculumLevel = level;
		go.SetActive(true);
		Engine.RunFrame();
		return controller;
	}

	[Fact]
	public void LessonRunsItsActionsInOrderAndReportsItIsComplete()
	{
		RecordingController controller = StartLesson(2);
		// The sound holds the next action back until it has played.
		Assert.Equal(new[] { "wave:start" }, controller.played);
		Assert.Equal(0, controller.completions);

		// One placeholder sound length plus a margin lets the sound finish. The next action, jump
		// at x 2, then runs and the lesson completes.
		Engine.RunSeconds(AudioClip.PLACEHOLDER_LENGTH + 0.1f);
		Assert.Equal(new[] { "wave:start", "jump@2" }, controller.played);
		Assert.Equal(1, controller.completions);
		Assert.Null(controller.Curriculum.CurrentQuestion);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void QuestionAnsweredWrongRunsItsWrongAnswerActionsAndWaitsThenRightCompletesTheLesson()
	{
		RecordingController controller = StartLesson(1);
		// Two more frames bring the lesson up to its question.
		Engine.RunFrames(2);
		Assert.IsType<ColourQuestion>(controller.Curriculum.CurrentQuestion);

		// A wrong answer runs the shake action and keeps the question open. The right answer then
		// runs cheer and completes the lesson once.
		controller.Curriculum.SelectOption("blue");
		Assert.Equal(new[] { "hello", "shake" }, controller.played);
		Assert.Equal(0, controller.completions);
		Assert.NotNull(controller.Curriculum.CurrentQuestion);

		controller.Curriculum.SelectOption("red");
		Assert.Equal(new[] { "hello", "shake", "cheer" }, controller.played);
		Assert.Equal(1, controller.completions);
		Assert.Null(controller.Curriculum.CurrentQuestion);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BrushStrokeIsDrawnUndoneAndRedone()
	{
		const float PX = BELVONIATexture.PIXEL_SIZE;
		GameObject cameraObject = new GameObject("UICamera", typeof(Camera));
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		cameraObject.GetComponent<Camera>().orthographic = true;
		// orthographicSize is half the view's height in world units. Setting it to half of
		// Screen.height times PX makes the screen span Screen.height times PX world units, so one
		// screen pixel measures PX.
		cameraObject.GetComponent<Camera>().orthographicSize = Screen.height / 2f * PX;

		GameObject stamp = Engine.NewPrefab("stamp");
		BELVONIASprite stampSprite = AddSprite(stamp, 8);
		GameObject brushObject = new GameObject("brush");
		brushObject.SetActive(false);
		AddSprite(brushObject, 100);
		// The brush's object is inactive while its prefab, mode and stack are set, so it becomes
		// active with all of them in place.
		BELVONIABrush brush = brushObject.AddComponent<BELVONIABrush>();
		brush.prefab = stampSprite;
		brush.Mode = BELVONIABrush.DrawingMode.GameObjects;
		brush.Stack = new BELVONIAStack();
		brushObject.SetActive(true);

		// The strokes run from 10 to 40 and then from 10 to 30 pixels above the centre. The first
		// should leave more than two stamps, and the second should add more.
		Stroke(10f, 40f);
		List<GameObject> first = Stamps();
		Stroke(10f, 30f);
		List<GameObject> both = Stamps();
		Assert.True(first.Count > 2);
		Assert.True(both.Count > first.Count);

		// Each undo is expected to deactivate one stroke's stamps, newest first. Redo brings back
		// only the first stroke.
		brush.Stack.Undo();
		Assert.Equal(first.Count, both.FindAll(g => g.activeSelf).Count);
		brush.Stack.Undo();
		Assert.True(both.TrueForAll(g => !g.activeSelf));
		brush.Stack.Redo();
		Assert.Equal(first.Count, both.FindAll(g => g.activeSelf).Count);
		Assert.True(first.TrueForAll(g => g.activeSelf));
		Assert.Empty(Engine.Exceptions);
	}

	static BELVONIASprite AddSprite(GameObject go, int size)
	{
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.mainTexture = new Texture2D(size, size);
		BELVONIASprite sprite = go.AddComponent<BELVONIASprite>();
		sprite.Texture = BELVONIATexture.GetTextureFromMaterial(material);
		return sprite;
	}

	// Presses on the brush where it stands and drags it along y, pixels from the screen centre.
	static void Stroke(float fromY, float toY)
	{
		// Press, drag and release each take their own frame, so the brush sees the button go down,
		// then the move, then the button go up.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f + fromY, 0f);
		Input.SetMouseButton(0, true);
		Engine.RunFrame();
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f + toY, 0f);
		Engine.RunFrame();
		Input.SetMouseButton(0, false);
		Engine.RunFrame();
	}

	static List<GameObject> Stamps()
	{
		// Stamps are matched by name prefix, so clones count whatever suffix their names get.
		return Engine.SceneObjects().FindAll(g => g.name.StartsWith("stamp"));
	}
}
