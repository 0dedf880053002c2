/*
 * Builds small scenes of sprites and widgets under an orthographic camera made in the constructor,
 * then advances them with Engine.RunFrame and Engine.RunSeconds while Input is set frame by frame.
 * Positions are given in texture pixels from the screen centre and turned into world units with
 * PX. A sprite of width w placed at x therefore covers x - w/2 to x + w/2 on screen. Most widgets
 * are assembled on inactive objects and switched on once their timeline and hit_area child exist.
 * Assertions read click and tap counts, widget states, item positions, mesh data and stored XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// The 2D framework on the engine stand-in's frame loop: sprites hit-tested through the UI camera,
// widgets driven by Input as a finger would, timelines, fonts, localisation and XML data.
public class SpriteFrameworkTests : IDisposable
{
	/// <summary>
	/// World units per texture pixel; every pixel coordinate in these tests is multiplied by it.
	/// </summary>
	const float PX = BELVONIATexture.PIXEL_SIZE;

	readonly EngineTestScope _scope = new EngineTestScope();

	/// <summary>
	/// xUnit makes a new instance, and so a new EngineTestScope and camera, for each test.
	/// </summary>
	public void Dispose() { _scope.Dispose(); }

	public SpriteFrameworkTests()
	{
		// An orthographic UI camera on which one screen pixel is one texture pixel, centred on the world origin.
		GameObject cameraObject = new GameObject("UICamera", typeof(Camera));
		// The tag makes this camera Camera.main, and at z -10 it sits in front of the sprites,
		// which are all placed at z 0.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		Camera camera = cameraObject.GetComponent<Camera>();
		camera.orthographic = true;
		// orthographicSize is half the view height in world units, hence half of Screen.height
		// converted by PX.
		camera.orthographicSize = Screen.height / 2f * PX;
	}

	// A screen point given in pixels from the screen centre.
	static Vector3 At(float x, float y) { return new Vector3(Screen.width / 2f + x, Screen.height / 2f + y, 0f); }

	/// <summary>
	/// Moves the pointer, holds the left button and runs one frame, so components see the press
	/// before anything else changes.
	/// </summary>
	static void Press(Vector3 point) { Input.mousePosition = point; Input.SetMouseButton(0, true); Engine.RunFrame(); }

	/// <summary>
	/// The pointer is not moved here, so the release happens wherever the press or drag left it.
	/// </summary>
	static void Release() { Input.SetMouseButton(0, false); Engine.RunFrame(); }

	static void Tap(Vector3 point) { Press(point); Release(); }

	static BELVONIASprite NewSprite(string name, Transform parent, float x, float y, int width, int height)
	{
		return AddSprite(new GameObject(name), parent, x, y, width, height);
	}

	/// <summary>
	/// x and y are pixels from the parent, and the new texture's width and height give the sprite
	/// its pixel size.
	/// </summary>
	static BELVONIASprite AddSprite(GameObject go, Transform parent, float x, float y, int width, int height)
	{
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x * PX, y * PX, 0f);
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.mainTexture = new Texture2D(width, height);
		BELVONIASprite sprite = go.AddComponent<BELVONIASprite>();
		sprite.Texture = BELVONIATexture.GetTextureFromMaterial(material);
		return sprite;
	}

	static void AddLabels(BELVONIAAnimatedSprite timeline, params string[] labels)
	{
		// Label i starts at frame i + 1, so each label lasts one frame and stops at its end.
		for (int i = 0; i < labels.Length; i++) timeline.AddLabel(labels[i], i + 1, BELVONIAAnimatedSprite.LabelEndAction.Stop);
	}

	// An inactive object with a timeline of one-frame labels and a hit_area sprite, for a widget to be added to.
	static GameObject NewWidget(string name, float x, int width, params string[] labels)
	{
		GameObject go = new GameObject(name);
		// Kept inactive so the widget added later is only initialised when the caller activates
		// the object, after its timeline and hit_area exist.
		go.SetActive(false);
		go.transform.position = new Vector3(x * PX, 0f, 0f);
		AddLabels(go.AddComponent<BELVONIAAnimatedSprite>(), labels);
		NewSprite("hit_area", go.transform, 0f, 0f, width, 40);
		return go;
	}

	[Fact]
	public void TapOnAButtonsSpriteClicksItButNotBesideItNorWhenDisabled()
	{
		// Made as a prefab, as the screens are, so the copy's sprite must keep its texture.
		GameObject prefab = Engine.NewPrefab("button");
		AddLabels(prefab.AddComponent<BELVONIAAnimatedSprite>(), "released", "press", "pressed", "disabled");
		// The hit_area child is itself made as a prefab object under the button prefab, and only
		// the instantiated copy is tapped.
		AddSprite(Engine.NewPrefab("hit_area", prefab.transform), prefab.transform, 0f, 0f, 100, 40);
		prefab.AddComponent<FPLUIAnimatedButton>();
		FPLUIAnimatedButton button = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<FPLUIAnimatedButton>();
		int clicks = 0;
		button.OnClick = sender => clicks++;

		// The 100 by 40 sprite spans -50 to 50 and -20 to 20. (40, 15) is inside and (60, 0) is 10
		// pixels past its right edge. The centre is missed only because the button is disabled.
		Tap(At(40f, 15f));
		Engine.RunSeconds(0.2f);
		Assert.Equal(1, clicks);

		Tap(At(60f, 0f));
		Engine.RunSeconds(0.2f);
		Assert.Equal(1, clicks);

		button.IsDisable = true;
		Tap(At(0f, 0f));
		Engine.RunSeconds(0.2f);
		Assert.Equal(1, clicks);
		// No component threw during any of these frames.
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ButtonWithAClickSoundShowsItsPressedColourAndClicksWhenTheSoundEnds()
	{
		BELVONIASprite sprite = NewSprite("play", null, 0f, 0f, 100, 40);
		// onClickSound is set while the object is inactive, before the button starts.
		sprite.gameObject.SetActive(false);
		FPLUIButton button = sprite.gameObject.AddComponent<FPLUIButton>();
		button.onClickSound = Definitions.BUTTON_CLICK;
		sprite.gameObject.SetActive(true);
		int clicks = 0;
		button.OnClick = sender => clicks++;

		Press(At(0f, 0f));
		// While held, the sprite shows pressedColor. On release the click is held back and arrives
		// only once the sound has finished, by which time the colour is back to the default.
		Assert.Equal(button.pressedColor, sprite.Color);
		Release();
		Assert.Equal(0, clicks);
		Assert.True(EngineTestScope.RunUntil(() => clicks == 1));
		Assert.Equal(BELVONIASprite.DEFAULT_SPRITE_COLOR, sprite.Color);
		// A further second brings no second click.
		Engine.RunSeconds(1f);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void OnlyTheComponentPressedFirstIsActiveUntilItIsReleased()
	{
		BELVONIASprite a = NewSprite("a", null, 0f, 0f, 100, 100);
		BELVONIASprite b = NewSprite("b", null, 50f, 0f, 100, 100);
		int tapsA = 0, tapsB = 0;
		a.gameObject.AddComponent<FPLUITap>().OnTap = sender => tapsA++;
		b.gameObject.AddComponent<FPLUITap>().OnTap = sender => tapsB++;

		// a spans -50 to 50 and b 0 to 100, so 25 lies in both and only a counts the tap; 80 lies
		// in b alone.
		Tap(At(25f, 0f));
		Assert.Equal(new[] { 1, 0 }, new[] { tapsA, tapsB });

		Tap(At(80f, 0f));
		Assert.Equal(new[] { 1, 1 }, new[] { tapsA, tapsB });
	}

	[Fact]
	public void ControlsDisabledWhilePressedLetTheOtherControlsBeTapped()
	{
		int taps = 0;
		NewSprite("other", null, 300f, 0f, 100, 100).gameObject.AddComponent<FPLUITap>().OnTap = sender => taps++;
		GameObject box = NewWidget("box", 0f, 100, "checked", "unchecked", "disabled");
		FPLUICheckBox checkBox = box.AddComponent<FPLUICheckBox>();
		box.SetActive(true);
		BELVONIASprite pause = NewSprite("pause", null, -300f, 0f, 100, 40);
		FPLUIButton button = pause.gameObject.AddComponent<FPLUIButton>();

		// The ball reaches the gutter, or the pins fall, while the finger is still on the control.
		Press(At(0f, 0f));
		// The taps on other count only if the control disabled under the finger gave up the press;
		// two taps show both did.
		checkBox.IsDisable = true;
		Release();
		Tap(At(300f, 0f));
		Press(At(-300f, 0f));
		button.IsDisable = true;
		Release();
		Tap(At(300f, 0f));

		Assert.Equal(2, taps);
		// A button disabled mid-press ends with disableColor, not pressedColor.
		Assert.Equal(button.disableColor, pause.Color);
	}

	[Fact]
	public void ControlsThatReportThePressReportItOncePerPress()
	{
		FPLUITap[] controls = { NewSprite("tap", null, -150f, 0f, 100, 40).gameObject.AddComponent<FPLUITap>(),
			NewSprite("button", null, 150f, 0f, 100, 40).gameObject.AddComponent<FPLUIButton>() };
		int[] taps = new int[2];
		for (int i = 0; i < 2; i++)
		{
			// A copy of i for the closure; otherwise every lambda would read i after the loop,
			// when it is 2.
			int index = i;
			controls[i].thowEventOnPress = true;
			controls[i].OnTap = sender => taps[index]++;
		}

		// Held for three frames, then released over the control, which reports the tap as well.
		foreach (float x in new[] { -150f, 150f })
		{
			Press(At(x, 0f));
			Engine.RunFrame();
			Engine.RunFrame();
			Release();
		}
		Assert.Equal(new[] { 2, 2 }, taps);
	}

	[Fact]
	public void SliderDraggedToAPointReportsItsPercentage()
	{
		GameObject go = NewWidget("slider", 0f, 200, "idle", "scrolling", "disabled");
		NewSprite("scroll_sprite", go.transform, 0f, 0f, 20, 40);
		FPLUISlider slider = go.AddComponent<FPLUISlider>();
		slider.orientation = FPLUISlider.Orientation.Horizontal;
		go.SetActive(true);
		float reported = -1f;
		slider.OnSliderScroll = sender => reported = sender.ScrollPercentage;

		// The thumb's centre runs from -90 to 90 pixels: 45 is three quarters of the way.
		Press(At(-50f, 0f));
		// The next frame drags to 45 pixels, 10 above the track; only the horizontal coordinate is
		// checked.
		Input.mousePosition = At(45f, 10f);
		Engine.RunFrame();
		Release();

		// The track is 200 wide and the thumb 20, so the thumb's centre spans ±(100 - 10) = ±90.
		// (45 + 90) / 180 = 0.75, and the thumb ends centred under the finger at 45.
		Assert.Equal(0.75f, reported, 3);
		Assert.Equal(45f * PX, go.transform.Find("scroll_sprite").position.x, 4);
	}

	[Fact]
	public void CheckBoxGroupKeepsExactlyOneBoxChecked()
	{
		GameObject groupObject = new GameObject("group");
		groupObject.SetActive(false);
		FPLUICheckBoxGroup group = groupObject.AddComponent<FPLUICheckBoxGroup>();
		for (int i = 0; i < 3; i++)
		{
			// Boxes centred at -150, 0 and 150 pixels.
			GameObject box = NewWidget("box" + i, (i - 1) * 150f, 100, "checked", "unchecked", "disabled");
			box.transform.parent = groupObject.transform;
			group._checkBoxes.Add(box.AddComponent<FPLUICheckBox>());
			box.SetActive(true);
		}
		groupObject.SetActive(true);
		// One frame after activation the group has checked the first box only.
		Engine.RunFrame();
		Func<bool[]> states = () => group._checkBoxes.Select(box => box.IsChecked).ToArray();
		Assert.Equal(new[] { true, false, false }, states());

		Tap(At(150f, 0f));
		Assert.Equal(new[] { false, false, true }, states());

		// Tapping the checked box again leaves it checked, so one box stays selected.
		Tap(At(150f, 0f));
		Assert.Equal(new[] { false, false, true }, states());
		Assert.Same(group._checkBoxes[2], group.SelectedCheckBox);
	}

	[Fact]
	public void TapPanelFindsItsOwnTimelineAndShowsThePanelOfTheSelectedBox()
	{
		GameObject panelObject = new GameObject("panels");
		panelObject.SetActive(false);
		BELVONIAAnimatedSprite panels = panelObject.AddComponent<BELVONIAAnimatedSprite>();
		AddLabels(panels, "box0", "box1");
		FPLUITapPanel tapPanel = panelObject.AddComponent<FPLUITapPanel>();
		for (int i = 0; i < 2; i++)
		{
			// Boxes centred at -75 and 75 pixels.
			GameObject box = NewWidget("box" + i, i * 150f - 75f, 100, "checked", "unchecked", "disabled");
			box.transform.parent = panelObject.transform;
			tapPanel._checkBoxes.Add(box.AddComponent<FPLUICheckBox>());
			box.SetActive(true);
		}
		panelObject.SetActive(true);
		// The tap panel uses the BELVONIAAnimatedSprite on its own object. After one frame it
		// shows box0 with the first box selected, and selecting the second box moves it to box1.
		Engine.RunFrame();
		Assert.Empty(Engine.Exceptions);
		Assert.Equal("box0", panels.GetCurrentLabel());

		Tap(At(75f, 0f));
		Assert.Equal("box1", panels.GetCurrentLabel());
	}

	// A horizontal panel 200 pixels wide at the screen centre, with three items 100 pixels wide in a row from its left edge.
	static T NewHorizontalPanel<T>() where T : FPLUIScrollPanel
	{
		GameObject go = new GameObject("panel");
		go.SetActive(false);
		NewSprite("hit_area", go.transform, 0f, 0f, 200, 100);
		T panel = go.AddComponent<T>();
		panel.orientation = FPLUIScrollPanel.Orientation.Horizontal;
		go.SetActive(true);
		// The items are built only after the panel has run a frame, then handed over as one list
		// through ScrollItems.
		Engine.RunFrame();
		List<FPLUIScrollItem> items = new List<FPLUIScrollItem>();
		for (int i = 0; i < 3; i++)
		{
			GameObject item = new GameObject("item" + i);
			item.SetActive(false);
			item.transform.parent = go.transform;
			NewSprite("hit_area", item.transform, 0f, 0f, 100, 100);
			items.Add(item.AddComponent<FPLUIScrollItem>());
			item.SetActive(true);
		}
		panel.ScrollItems = items;
		return panel;
	}

	static void Drag(float fromX, params float[] toX)
	{
		// Presses at fromX, then moves through each toX one frame at a time without releasing.
		Press(At(fromX, 0f));
		foreach (float x in toX)
		{
			Input.mousePosition = At(x, 0f);
			Engine.RunFrame();
		}
	}

	[Fact]
	public void HorizontalScrollPanelFollowsTheFingerAsFarAsItsLastItem()
	{
		FPLUIScrollPanel panel = NewHorizontalPanel<FPLUIScrollPanel>();
		Func<float> firstItemX = () => panel.ScrollItems[0].transform.position.x / PX;
		// The panel spans -100 to 100, so the first item's centre starts at -50. The row of three
		// is 300 wide, leaving 100 pixels to scroll.
		Assert.Equal(-50f, firstItemX(), 2);

		// Dragging 50 pixels left moves the items 50 as well: the first is at -100, half of the
		// 100-pixel range.
		Drag(0f, -50f);
		Assert.Equal(-100f, firstItemX(), 2);
		Assert.Equal(0.5f, panel.ScrollPercentage, 3);

		// Another 150 left would put the first item at -250. It stops at -150, where the last
		// item's right edge (100) meets the panel's, which is 100 percent.
		Input.mousePosition = At(-200f, 0f);
		Engine.RunFrame();
		Release();
		Assert.Equal(-150f, firstItemX(), 2);
		Assert.Equal(1f, panel.ScrollPercentage, 3);
	}

	[Fact]
	public void HorizontalSmoothScrollPanelFollowsTheFingerAndComesBackFromPastItsEnds()
	{
		FPLUISmoothScrollPanel panel = NewHorizontalPanel<FPLUISmoothScrollPanel>();
		Func<float> firstItemX = () => panel.ScrollItems[0].transform.position.x / PX;

		// The smooth panel follows the finger past its start: 10 pixels right puts the first item
		// at -40.
		Drag(0f, 10f);
		Assert.Equal(-40f, firstItemX(), 2);
		Input.mousePosition = At(-90f, 0f);
		Engine.RunFrame();
		// -90 is 100 pixels left of the press, so the first item is at -50 - 90 = -140.
		Assert.Equal(-140f, firstItemX(), 2);
		Input.mousePosition = At(-200f, 0f);
		Engine.RunFrame();
		Release();
		// Released with the row dragged past its end, after five seconds it has settled at the
		// -150 limit.
		Engine.RunSeconds(5f);
		Assert.Equal(-150f, firstItemX(), 2);
	}

	[Fact]
	public void AnimatedSpriteGoesOnIntoTheNextLabelAndStopsAtItsEnd()
	{
		GameObject go = new GameObject("scene");
		BELVONIAAnimatedSprite timeline = go.AddComponent<BELVONIAAnimatedSprite>();
		BELVONIASprite dot = NewSprite("dot", go.transform, 0f, 0f, 10, 10);
		// intro starts at frame 1 and continues into intro_ended at frame 5, which stops on the
		// last of the eight frames.
		timeline.TotalFrames = 8;
		timeline.AddLabel("intro", 1, BELVONIAAnimatedSprite.LabelEndAction.Continue);
		timeline.AddLabel("intro_ended", 5, BELVONIAAnimatedSprite.LabelEndAction.Stop);
		// The dot tweens from its frame-1 keyframe at the origin to x = 1 at the frame-5 keyframe.
		timeline.AddKeyframe(new BELVONIAAnimatedSprite.Keyframe { target = "dot", frame = 1, tween = true });
		timeline.AddKeyframe(new BELVONIAAnimatedSprite.Keyframe { target = "dot", frame = 5, position = new Vector3(1f, 0f, 0f) });
		List<string> ended = new List<string>();
		timeline.OnLabelEnd = (sender, label) => ended.Add(label);

		// A paused game still animates its menus.
		Time.timeScale = 0f;
		timeline.GotoAndPlay("intro");
		Engine.RunSeconds(0.1f);
		Assert.True(timeline.IsPlaying);
		Assert.Equal("intro", timeline.GetCurrentLabel());
		// 0.5 is half way between the two keyframes, reached even though timeScale is 0.
		Assert.Equal(0.5f, dot.transform.localPosition.x, 3);

		Engine.RunSeconds(1f);
		Assert.False(timeline.IsPlaying);
		Assert.Equal("intro_ended", timeline.GetCurrentLabel());
		Assert.Equal(timeline.TotalFrames, timeline.CurrentFrame);
		Assert.Equal(new[] { "intro", "intro_ended" }, ended);
		// Both label ends are reported in order, and the dot holds its frame-5 position.
		Assert.Equal(1f, dot.transform.localPosition.x, 3);
	}

	static BELVONIAText NewText(string text)
	{
		GameObject go = new GameObject("text");
		go.SetActive(false);
		// The text is anchored at the upper left and set before activation, when the plain font is
		// read.
		BELVONIAText belvoniaText = go.AddComponent<BELVONIAText>();
		belvoniaText.fontTextAsset = (TextAsset)Resources.Load("Fonts/plain_font");
		belvoniaText.Anchor = TextAnchor.UpperLeft;
		belvoniaText.Text = text;
		go.SetActive(true);
		return belvoniaText;
	}

	[Fact]
	public void TextIsLaidOutFromTheFontsCharactersAndKerning()
	{
		BELVONIAText text = NewText("AV");
		// Each glyph has four vertices, so vertex 4 is the first one of the second glyph.
		Func<float> secondGlyphLeft = () => text.GetComponent<MeshFilter>().mesh.vertices[4].x;

		// 'A' advances 20 pixels and each glyph starts 1 pixel in; the pair "AV" kerns by -3. Glyphs hang
		// 4 pixels below the top of the line.
		Assert.Equal(21f * PX, secondGlyphLeft(), 4);
		text.Kerning = true;
		Assert.Equal(18f * PX, secondGlyphLeft(), 4);
		Assert.Equal(-4f * PX, text.GetComponent<MeshFilter>().mesh.vertices[0].y, 4);
	}

	[Fact]
	public void TextLongerThanItsContainerShowsTheGlyphsThatFit()
	{
		BELVONIAText text = NewText("A");
		text.containerSprite = NewSprite("box", null, 0f, 0f, 100, 40);
		text.Text = "AAAAAAAA";

		// Each 'A' spans 1 to 19 pixels past its pen position and the pen advances 20: the third one would
		// end within the overflow offset of the container's right edge, 50 pixels from the origin.
		Mesh mesh = text.GetComponent<MeshFilter>().mesh;
		// All eight glyphs keep their four vertices; those that do not fit are hidden through
		// their triangle indices instead.
		Assert.Equal(8 * 4, mesh.vertices.Length);
		// Index 1 of each glyph's six indices is tested because index 0 of the first glyph is 0
		// anyway; a glyph whose index 1 is 0 counts as hidden.
		Assert.Equal(new[] { true, true, false, false, false, false, false, false },
			Enumerable.Range(0, 8).Select(glyph => mesh.triangles[glyph * 6 + 1] != 0));
	}

	[Fact]
	public void TextColouredBeforeItHasItsFontIsDrawnInThatColour()
	{
		GameObject go = new GameObject("text");
		go.SetActive(false);
		BELVONIAText text = go.AddComponent<BELVONIAText>();
		text.fontTextAsset = (TextAsset)Resources.Load("Fonts/plain_font");
		// Colour, gradient flag and bottom colour are all set before the font is read on
		// activation. The first glyph's four vertex colours must still come out as two red, then
		// two blue.
		text.Color = Color.red;
		text.UseBottonColorGradient = true;
		text.BottomColor = Color.blue;
		go.SetActive(true);

		Assert.Equal(new[] { Color.red, Color.red, Color.blue, Color.blue }, text.GetComponent<MeshFilter>().mesh.colors.Take(4));
	}

	[Fact]
	public void TextsAreLocalisedFromTheXmlAndAMissingKeyComesBackAsTheKey()
	{
		// A missing key comes back unchanged, and a BELVONIAText whose text is a key shows the
		// localised string.
		BELVONIALocalizer.InitializeLocalization("English");

		Assert.Equal("Loading...", BELVONIALocalizer.LocalizeText("LoadingText"));
		Assert.Equal("NoSuchKey", BELVONIALocalizer.LocalizeText("NoSuchKey"));
		Assert.Equal("It's a tie!", NewText("TieText").Text);
	}

	[Fact]
	public void XmlKeptInPlayerPrefsReadsBackAndMalformedXmlThrows()
	{
		FPLXML xml = new FPLXML("<Messages><Message name=\"a\"/><Message name=\"b\"/></Messages>");
		BELVONIATag messages = xml.Children["Messages"];
		// Drops the first Message, a, so b stays ahead of the tag added next.
		messages.ChildrenList["Message"].RemoveAt(0);
		BELVONIATag added = new BELVONIATag("Message");
		// The ampersand must come back intact after saving to PlayerPrefs under StoredMessages and
		// loading it again.
		added.SetStringAttribute("name", "c & d");
		messages.AddChild(added);
		xml.SavePreferences("StoredMessages");

		FPLXML back = new FPLXML();
		back.LoadFromPreferences("StoredMessages");
		Assert.Equal(new[] { "b", "c & d" }, back.Children["Messages"].ChildrenList["Message"].Select(tag => tag.GetStringAttribute("name")));
		// An unclosed Message tag makes the constructor throw XmlException.
		Assert.Throws<XmlException>(() => new FPLXML("<Messages><Message></Messages>"));
	}

	[Fact]
	public void AnchorPlacesASpriteAtTheScreenEdge()
	{
		BELVONIASprite sprite = NewSprite("badge", null, 0f, 0f, 100, 60);
		sprite.gameObject.SetActive(false);
		FPLUIAnchor anchor = sprite.gameObject.AddComponent<FPLUIAnchor>();
		anchor.anchor = FPLUIAnchor.UIAnchor.RightTop;
		sprite.gameObject.SetActive(true);
		Engine.RunFrame();

		// RightTop puts the sprite's centre half its size (50 and 30 pixels) in from the top-right
		// corner, so the last screen pixel still hits it.
		Assert.Equal((Screen.width / 2f - 50f) * PX, sprite.transform.position.x, 4);
		Assert.Equal((Screen.height / 2f - 30f) * PX, sprite.transform.position.y, 4);
		Assert.True(sprite.HitTest(new Vector3(Screen.width - 1f, Screen.height - 1f, 0f)));
	}

	[Fact]
	public void DynamicSceneIsBuiltFromItsDescription()
	{
		BELVONIALocalizer.InitializeLocalization("English");
		Transform container = new GameObject("container").transform;

		// The scene is built under container from the Tests/menu_scene TextAsset; a second later
		// its timeline is on idle and still playing.
		BELVONIAAnimatedSprite scene = FPLUIUtils.LoadDynamicScene(container, (TextAsset)Resources.Load("Tests/menu_scene"));
		Engine.RunSeconds(1f);
		FPLUIAnimatedButton play = scene.transform.Find("play").gameObject.AddComponent<FPLUIAnimatedButton>();
		int clicks = 0;
		play.OnClick = sender => clicks++;
		// The play child sits at x 0, so a tap at the screen centre clicks it once.
		Tap(At(0f, 0f));
		Engine.RunSeconds(0.2f);

		Assert.Equal("Loading...", scene.transform.Find("title").GetComponent<BELVONIAText>().Text);
		Assert.Equal("idle", scene.GetCurrentLabel());
		Assert.True(scene.IsPlaying);
		Assert.Equal(0f, play.transform.localPosition.x, 4);
		Assert.Equal(1, clicks);
		Assert.Empty(Engine.Exceptions);
	}
}
