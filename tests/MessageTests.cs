/*
 * Runs MessageListener through the test engine's frame loop, with its HTTP requests sent through
 * http_proxy to LoopbackChannel. That listener serves each queued byte array in turn as one
 * answer, and a queued null or an empty queue as a 500. Each test queues the channel's message
 * list, then any image, loads, and fires events to see which message objects appear. The
 * constructor swaps in a console writer the tests read for log lines and sets the proxy, and
 * Dispose puts both back. Static state (DisplayingMessage, the event queue, the answer queue) is
 * cleared because it outlives each scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The message system through MessageListener on the engine stand-in's frame loop, with the channel server
// played by a loopback listener that http_proxy points the fixed message hosts at.
public class MessageTests : IDisposable
{
	const string UPDATE_PREFAB = "prefabs/message_system/pb_update_notification";
	const string IMAGE_URL = "http://messages.example/images/offer.png";

	/// <summary>
	/// Created as a field, so the engine scope exists before the constructor body builds the scene.
	/// </summary>
	readonly EngineTestScope _scope = new EngineTestScope();
	readonly StringWriter _output = new StringWriter();
	/// <summary>
	/// Kept so Dispose can put the real console back, since Console.SetOut replaces it for the
	/// whole process.
	/// </summary>
	readonly TextWriter _console = Console.Out;

	public MessageTests()
	{
		Console.SetOut(_output);
		Environment.SetEnvironmentVariable("http_proxy", LoopbackChannel.Instance.Proxy);
		MessageListener.DisplayingMessage = false;
		// Events fired while no listener was ready wait in a static queue, which outlives the engine's reset.
		((Queue<PBMessage.PBMessageEvent>)typeof(MessageListener).GetField("_eventQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// Answers queued but not taken by an earlier test would otherwise be served to this test's
		// first request.
		LoopbackChannel.Instance.Answers.Clear();
		StartScene();
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		Environment.SetEnvironmentVariable("http_proxy", null);
		_scope.Dispose();
	}

	// What the game's scene holds for the message system: the listener, the UI camera and the update notification prefab.
	static MessageListener StartScene()
	{
		GameObject cameraObject = new GameObject("UICamera", typeof(Camera));
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		Camera camera = cameraObject.GetComponent<Camera>();
		camera.orthographic = true;
		// Orthographic size is half the view height in world units, so the view spans
		// Screen.height pixels of PIXEL_SIZE units each.
		camera.orthographicSize = Screen.height / 2f * BELVONIATexture.PIXEL_SIZE;
		Engine.RegisterPrefab(UPDATE_PREFAB, Engine.NewPrefab("pb_update_notification"));

		GameObject go = new GameObject("MessageListener");
		go.tag = Definitions.MESSAGE_LISTENER_TAG;
		return go.AddComponent<MessageListener>();
	}

	void Restart()
	{
		// The scene starts again while files and PlayerPrefs written so far stay, as the later
		// asserts on stored messages and the ads value show.
		_scope.Restart();
		// DisplayingMessage is static, so it is cleared here by hand, as in the constructor.
		MessageListener.DisplayingMessage = false;
		StartScene();
	}

	// Asks the server for the messages as the main menu does; true when the load ended.
	static bool LoadMessages()
	{
		bool loaded = false;
		// The callback sets loaded; RunUntil then steps frames until it is set, giving up after
		// the bound of 100.
		MessageListener.LoadAllMessages(listener => loaded = true);
		return EngineTestScope.RunUntil(() => loaded, 100);
	}

	static void Fire(PBMessage.PBMessageEvent trigger)
	{
		MessageListener.FireEvent(trigger);
		// Two frames let the listener act on the event before the test looks for the message
		// object.
		Engine.RunFrames(2);
	}

	static string Message(string name, string payloadType, Hashtable payload)
	{
		Hashtable envelope = new Hashtable();
		envelope["envelopeVersion"] = "1";
		envelope["payloadVersion"] = "1";
		envelope["payloadType"] = payloadType;
		envelope["createdDate"] = 1796000000;
		envelope["signature"] = "";
		Hashtable message = new Hashtable();
		message["name"] = name;
		message["envelope"] = envelope;
		// The payload is encoded on its own and stored as a string, so the channel answer holds
		// JSON inside a JSON string field.
		message["payload"] = MiniJSON.jsonEncode(payload);
		return MiniJSON.jsonEncode(message);
	}

	static string AppVersion(string name, string version)
	{
		Hashtable payload = new Hashtable();
		payload["latest_version"] = version;
		payload["update_url"] = "http://store.example/app";
		payload["message"] = "A new version";
		return Message(name, "appVersion", payload);
	}

	// A simple message shown at game start, at most daily, whose 200x100 image closes it wherever it is tapped.
	static string Offer()
	{
		Hashtable close = new Hashtable();
		// One click target covers the whole 200x100 image, so a tap at the sprite's centre lands
		// in it.
		close["x"] = 0; close["y"] = 0; close["width"] = 200; close["height"] = 100; close["action"] = "CLOSE";
		Hashtable payload = new Hashtable();
		payload["id"] = "offer";
		payload["max_freq"] = "daily";
		payload["trigger"] = "game_start";
		payload["image_url"] = IMAGE_URL;
		payload["click_targets"] = new ArrayList { close };
		return Message("offer", "simpleMessage", payload);
	}

	/// <summary>
	/// Joins messages into the JSON array the channel answers with; with no arguments it gives
	/// "[]".
	/// </summary>
	static string Answer(params string[] messages) { return "[" + string.Join(",", messages) + "]"; }

	/// <summary>
	/// Each request takes the next queued entry, so a message list must be queued before the image
	/// it leads to.
	/// </summary>
	static void Serve(string json) { LoopbackChannel.Instance.Answers.Enqueue(Encoding.UTF8.GetBytes(json)); }

	[Fact]
	public void DownloadedMessagesAndImagesAreStoredAndAnEmptyAnswerAfterARestartKeepsThem()
	{
		// Two answers in order: the message list first, then the PNG for the offer's image
		// request.
		Serve(Answer(AppVersion("update", "1.3.0"), Offer()));
		LoopbackChannel.Instance.Answers.Enqueue(new Texture2D(200, 100).EncodeToPNG());
		Assert.True(LoadMessages());
		Assert.True(File.Exists(Path.Combine(_scope.DataPath, "update.mdt")));
		Assert.Contains("messageName=\"offer\"", PlayerPrefs.GetString(MessageStorage.STORED_MESSAGES_DIRECTORY));

		Restart();
		// After the restart the server sends an empty list; the asserts then expect the stored
		// messages to be used again, with both the offer's promo_sprite and the update message
		// appearing.
		Serve("[]");
		Assert.True(LoadMessages());
		Assert.Contains("/rest/1.0/channel/", LoopbackChannel.Instance.LastRequest);
		Assert.NotNull(GameObject.Find("promo_sprite"));
		Fire(PBMessage.PBMessageEvent.APP_START);
		Assert.NotNull(GameObject.Find("message_ update"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InvalidJsonAndAFailedRequestEachEndTheLoad()
	{
		// A truncated array: the request itself succeeds, so RequestStatus stays "Success" while
		// the parse failure only reaches the console, and the load still ends.
		Serve("[{\"name\": ");
		Assert.True(LoadMessages());
		Assert.Equal("Success", GameObject.FindGameObjectWithTag(Definitions.MESSAGE_LISTENER_TAG).GetComponent<MessageListener>().RequestStatus);
		Assert.Contains("Invalid JSON", _output.ToString());

		// A queued null makes the loopback answer 500, which the listener reports as "Fail".
		LoopbackChannel.Instance.Answers.Enqueue(null);
		Assert.True(LoadMessages());
		Assert.Equal("Fail", GameObject.FindGameObjectWithTag(Definitions.MESSAGE_LISTENER_TAG).GetComponent<MessageListener>().RequestStatus);
	}

	[Fact]
	public void AnAppVersionMessageShowsOnlyForANewerVersionThanTheApps()
	{
		// The message named "same" is expected not to show and "newer" is expected to show.
		Serve(Answer(AppVersion("newer", "1.3.0"), AppVersion("same", "1.2.1")));
		Assert.True(LoadMessages());
		// GAME_START first, to show that an appVersion message waits for APP_START.
		Fire(PBMessage.PBMessageEvent.GAME_START);
		Assert.Null(GameObject.Find("message_ newer"));

		Fire(PBMessage.PBMessageEvent.APP_START);
		Assert.NotNull(GameObject.Find("message_ newer"));
		Assert.Null(GameObject.Find("message_ same"));
	}

	[Fact]
	public void ASimpleMessageShowsForItsEventClosesOnItsCloseAreaAndWaitsForItsFrequency()
	{
		Serve(Answer(Offer()));
		LoopbackChannel.Instance.Answers.Enqueue(new Texture2D(200, 100).EncodeToPNG());
		Assert.True(LoadMessages());
		// The last request was the image download, so the image was fetched during the load, after
		// the list.
		Assert.Equal(IMAGE_URL, LoopbackChannel.Instance.LastRequest);
		BELVONIASprite sprite = GameObject.Find("promo_sprite").GetComponent<BELVONIASprite>();

		Fire(PBMessage.PBMessageEvent.APP_START);
		// The offer's trigger is game_start, so APP_START leaves its sprite hidden.
		Assert.False(sprite.IsVisible);
		Fire(PBMessage.PBMessageEvent.GAME_START);
		Assert.True(sprite.IsVisible);

		// Press and release on the sprite's centre over two frames; the CLOSE target covers the
		// image, so the tap hides the sprite and clears DisplayingMessage.
		Input.mousePosition = sprite.GetUnityScreenBounds().center;
		Input.SetMouseButton(0, true);
		Engine.RunFrame();
		Input.SetMouseButton(0, false);
		Engine.RunFrame();
		Assert.False(sprite.IsVisible);
		Assert.False(MessageListener.DisplayingMessage);

		// Its max_freq is daily, so a second GAME_START in the same run does not show it again.
		Fire(PBMessage.PBMessageEvent.GAME_START);
		Assert.False(sprite.IsVisible);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASimpleMessageWhoseImageFailedIsNotShownAndDoesNotHoldTheDisplay()
	{
		Serve(Answer(Offer()));
		// The image request gets a 500; the message must then neither show nor leave
		// DisplayingMessage set.
		LoopbackChannel.Instance.Answers.Enqueue(null);
		Assert.True(LoadMessages());
		Assert.Equal(IMAGE_URL, LoopbackChannel.Instance.LastRequest);
		Fire(PBMessage.PBMessageEvent.GAME_START);
		Assert.False(MessageListener.DisplayingMessage);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NotificationsAreScheduledThroughThePluginAndDeletedOnTheNextDownload()
	{
		Hashtable notification = new Hashtable();
		notification["id"] = "come_back";
		notification["trigger"] = "Sat, 05 Dec 2026 18:00:00";
		notification["freq"] = "weekly";
		notification["notification"] = new Hashtable { { "alertBody", "Bowl a frame" } };
		Hashtable payload = new Hashtable();
		payload["local_notifications"] = new ArrayList { notification };
		Serve(Answer(Message("reminder", "localNotification", payload)));
		Assert.True(LoadMessages());
		// The hash of "come_back", the same in every process.
		int id = -1729965758;
		// The pattern requires the id, any quoted string, then the alert body, and leaves the
		// remaining arguments open.
		Assert.Matches("NotificationHelper\\.setUpNotification\\(" + id + ", \"[^\"]*\", \"Bowl a frame\", ", _output.ToString());

		// An empty list on the next download drops the notification, which the log shows as
		// deleteAlarm with the same id.
		Serve("[]");
		Assert.True(LoadMessages());
		Assert.Contains("NotificationHelper.deleteAlarm(" + id + ")", _output.ToString());
	}

	[Fact]
	public void TheShowAdsValueFromTheServerIsKept()
	{
		Hashtable payload = new Hashtable();
		// Sent as a secureConfig message; the assert after Restart shows the value reached
		// PlayerPrefs, which outlive the restart.
		payload["showAdsBeforeFrames"] = 3;
		Serve(Answer(Message("ads", "secureConfig", payload)));
		Assert.True(LoadMessages());
		Fire(PBMessage.PBMessageEvent.APP_START);

		Restart();
		Assert.Equal(3, PlayerPrefs.GetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY));
	}

	[Fact]
	public void TheServerIsAskedAgainOnceADayHasPassed()
	{
		// In a fresh scope no retrieval time is stored yet, so the interval counts as expired.
		Assert.True(MessageListener.TimeIntervalForCheckingServerForMessagesExpired());
		Serve("[]");
		Assert.True(LoadMessages());
		// The target names the channel and carries language and platform as query parameters; the
		// rest of the query is not checked.
		Assert.StartsWith("http://messages.example/rest/1.0/channel/polarbowler1stframev2?language=EN&platform=android&", LoopbackChannel.Instance.LastRequest);
		Assert.False(MessageListener.TimeIntervalForCheckingServerForMessagesExpired());

		// The last retrieval time is kept as DateTime text under this key; 25 hours back is past
		// the one-day interval.
		PlayerPrefs.SetString("LastTimeMessagesWereRetrievedFromServer", DateTime.Now.AddHours(-25).ToString());
		Assert.True(MessageListener.TimeIntervalForCheckingServerForMessagesExpired());
	}

	// A button of the rate prompt prefab: a sprite 100 pixels wide at x pixels from the screen centre.
	static void AddPromptButton(Transform prompt, string name, float x)
	{
		GameObject go = Engine.NewPrefab(name, prompt);
		// x pixels times PIXEL_SIZE in world units, so Tap(100f) and Tap(-100f) land on the
		// centres of "later" and "rate".
		go.transform.localPosition = new Vector3(x * BELVONIATexture.PIXEL_SIZE, 0f, 0f);
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.mainTexture = new Texture2D(100, 40);
		go.AddComponent<BELVONIASprite>().Texture = BELVONIATexture.GetTextureFromMaterial(material);
		go.AddComponent<FPLUIButton>();
	}

	static void Tap(float x)
	{
		// x pixels right of screen centre at mid height, matching AddPromptButton's offsets.
		Input.mousePosition = new Vector3(Screen.width / 2f + x, Screen.height / 2f, 0f);
		Input.SetMouseButton(0, true);
		Engine.RunFrame();
		Input.SetMouseButton(0, false);
		// Two frames after the release let the button's action run before the test checks.
		Engine.RunFrames(2);
	}

	[Fact]
	public void OffAndroidTheRatePromptShowsWeeklyAtAppStartUntilTheAppIsRated()
	{
		// UNITY_PLATFORM sets the platform the code sees; the prompt is tested off Android, and
		// the variable is cleared in finally.
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
		try
		{
			GameObject prompt = Engine.NewPrefab("rate_prompt");
			AddPromptButton(prompt.transform, "rate", -100f);
			AddPromptButton(prompt.transform, "later", 100f);
			RateMessageManager manager = new GameObject("RateMessageManager").AddComponent<RateMessageManager>();
			manager._rateMessageAnimatedSpritePrefab = prompt.AddComponent<BELVONIAAnimatedSprite>();
			Serve("[]");
			Assert.True(LoadMessages());

			Fire(PBMessage.PBMessageEvent.APP_START);
			Assert.NotNull(GameObject.Find("message_RateMessage"));
			// Tapping "later" closes the prompt; a second APP_START straight after shows nothing,
			// since a week has not passed.
			Tap(100f);
			Assert.Null(GameObject.Find("message_RateMessage"));
			Fire(PBMessage.PBMessageEvent.APP_START);
			Assert.Null(GameObject.Find("message_RateMessage"));

			// Eight days back, stored as ticks text, puts the last prompt more than a week ago, so
			// it shows again.
			PlayerPrefs.SetString(Definitions.LAST_RATE_MESSAGE_DATE, DateTime.Now.AddDays(-8).Ticks.ToString());
			Fire(PBMessage.PBMessageEvent.APP_START);
			Assert.NotNull(GameObject.Find("message_RateMessage"));
			// Tapping "rate" marks the app as rated; after that even an old date does not bring
			// the prompt back.
			Tap(-100f);
			Assert.Equal(1, PlayerPrefs.GetInt(Definitions.APPLICATION_RATED));
			PlayerPrefs.SetString(Definitions.LAST_RATE_MESSAGE_DATE, DateTime.Now.AddDays(-8).Ticks.ToString());
			Fire(PBMessage.PBMessageEvent.APP_START);
			Assert.Null(GameObject.Find("message_RateMessage"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		}
	}
}
