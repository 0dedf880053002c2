/*
 * Unit tests for the core scripts: the state machine, the serializer, the message envelope, the
 * game controller's menu manager and saved integer arrays. Tests that touch files or the scene
 * open their own EngineTestScope, which gives them a fresh data folder and fresh PlayerPrefs. In
 * those tests, Restart stands for a new launch that reads the same folder.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The first scripts in the build, through their own classes on the engine stand-in.</summary>
public class CoreScriptTests
{
	/// <summary>
	/// Counts each callback it gets. OnCondition returns the next state once one is set, and
	/// otherwise returns itself, so the machine stays where it is.
	/// </summary>
	sealed class CountingState : BELVONIAState
	{
		public int entered, executed, exited;
		public BELVONIAState next;
		public override void OnEnter() { entered++; }
		public override void OnExecute() { executed++; }
		public override void OnExit() { exited++; }
		public override BELVONIAState OnCondition() { return next ?? this; }
	}

	sealed class Walking : BELVONIAState { }

	[Fact]
	public void StateMachineMovesFromStateToState()
	{
		FPLFSM fsm = new FPLFSM();
		CountingState idle = new CountingState();
		Walking walking = new Walking();
		fsm.AddState(idle);
		fsm.AddState(walking);
		// The first state added becomes the current one, and adding a state sets its parentFSM.
		Assert.Same(idle, fsm.CurrentState);
		Assert.Same(fsm, walking.parentFSM);

		fsm.Step();
		Assert.Same(idle, fsm.CurrentState);
		Assert.Equal(1, idle.entered);

		// With next set, the second step runs idle once more, then exits it and makes walking
		// current. That gives two executions and one exit in all.
		idle.next = walking;
		fsm.Step();
		Assert.Same(walking, fsm.CurrentState);
		Assert.Equal(2, idle.executed);
		Assert.Equal(1, idle.exited);

		// States are looked up by their class name. While the machine is paused a step runs
		// nothing, so executed stays at 2.
		fsm.SetCurrentState("CountingState");
		Assert.Same(idle, fsm.CurrentState);
		fsm.IsPaused(true);
		fsm.Step();
		Assert.Equal(2, idle.executed);
	}

	[Fact]
	public void SerializerRoundTripsThroughAFileAndPlayerPrefs()
	{
		using (EngineTestScope scope = new EngineTestScope())
		{
			int[] scores = { 10, 20, 300 };
			string file = Path.Combine(scope.DataPath, "scores.xml");
			BELVONIASerializer.SerializeObjectToFile(scores, file);
			Assert.Equal(scores, (int[])BELVONIASerializer.DeserializeObjectFromFile(new int[0], file));

			BELVONIASerializer.SerializeObjectToPlayerPrefs(scores, "scores");
			scope.Restart();
			Assert.Equal(scores, (int[])BELVONIASerializer.DeserializeObjectFromPlayerPrefs(new int[0], "scores"));

			int[] fallback = { 1 };
			// For a missing key, the object passed in comes back itself, not a copy.
			Assert.Same(fallback, BELVONIASerializer.DeserializeObjectFromPlayerPrefs(fallback, "missing"));
		}
	}

	/// <summary>
	/// Builds the hashtable an envelope is read from. An expiration of 0 leaves the key out, which
	/// gives an envelope with no expiration date that never expires.
	/// </summary>
	static Hashtable Envelope(long expiration)
	{
		Hashtable table = new Hashtable();
		table["envelopeVersion"] = 1L;
		table["payloadVersion"] = "2";
		table["createdDate"] = 1700000000L;
		table["payloadType"] = "simpleMessage";
		table["signature"] = "sig";
		if (expiration != 0) table["expiration"] = expiration;
		return table;
	}

	[Fact]
	public void EnvelopeIsReadFromAHashtableAndExpires()
	{
		PBMessageEnvelope envelope = PBMessageEnvelope.CreateFromHashTable(Envelope(0));
		Assert.Equal(PBMessageEnvelope.PayloadType.SIMPLE_MESSAGE, envelope.Type);
		Assert.Equal("1", envelope.EnvelopeVersion);
		Assert.Equal(new System.DateTime(2023, 11, 14, 22, 13, 20), envelope.CreatedDate);
		Assert.Null(envelope.ExpirationDate);
		Assert.False(new PBMessage("open", envelope).HasExpired());

		// The expiration is one second after the creation time, which is long past. So the message
		// is not shown at app start and is marked for deletion.
		PBMessage expired = new PBMessage("old", PBMessageEnvelope.CreateFromHashTable(Envelope(1700000001L)));
		Assert.False(expired.ShouldBeDisplayed(PBMessage.PBMessageEvent.APP_START));
		Assert.True(expired.ShouldBeDeleted);

		// Seconds since 1970 as of one year from now, an expiration that is still ahead.
		long nextYear = (long)(System.DateTime.Now.AddYears(1) - new System.DateTime(1970, 1, 1)).TotalSeconds;
		Assert.True(new PBMessage("new", PBMessageEnvelope.CreateFromHashTable(Envelope(nextYear))).ShouldBeDisplayed(PBMessage.PBMessageEvent.APP_START));

		// A table without the envelope's fields gives no envelope at all.
		Assert.Null(PBMessageEnvelope.CreateFromHashTable(new Hashtable()));
	}

	[Fact]
	public void GameControllerCreatesTheMenuManagerOnce()
	{
		using (new EngineTestScope())
		{
			// Two controllers share one prefab. After a frame, only one object with the tag should
			// exist, named pb_menu_manager_pf rather than after the prefab. Asking the second
			// controller again returns that same object.
			GameObject prefab = Engine.NewPrefab("menu");
			prefab.tag = Definitions.MENU_CONTROLLER_TAG;
			GameController first = new GameObject("controller").AddComponent<GameController>();
			first.menuManager = prefab;
			GameController second = new GameObject("controller 2").AddComponent<GameController>();
			second.menuManager = prefab;

			Engine.RunFrame();

			GameObject[] managers = GameObject.FindGameObjectsWithTag(Definitions.MENU_CONTROLLER_TAG);
			Assert.Single(managers);
			Assert.Equal("pb_menu_manager_pf", managers[0].name);
			Assert.Same(managers[0], second.CreateMenuManager());
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void PlayerPrefsAreReadBackFromTheirFileAfterARestart()
	{
		using (EngineTestScope scope = new EngineTestScope())
		{
			IntegerArraySaver.AddIntToPlayerPrefsKey("ids", 4);
			// Values are appended in order and negatives keep their sign. The float is saved
			// through PlayerPrefsKeys and, after Restart, read back with plain PlayerPrefs.
			IntegerArraySaver.AddIntToPlayerPrefsKey("ids", -12);
			PlayerPrefsKeys.SaveFloat(PlayerPrefsKeys.TAP_STEER_POWER_KEY, 0.75f);
			scope.Restart();
			Assert.Equal(new[] { 4, -12 }, IntegerArraySaver.RetrieveArrayFromPlayerPrefsKey("ids"));
			Assert.Equal(0.75f, PlayerPrefs.GetFloat(PlayerPrefsKeys.TAP_STEER_POWER_KEY));
			// A key never written gives an empty array, not null.
			Assert.Empty(IntegerArraySaver.RetrieveArrayFromPlayerPrefsKey("none"));
		}
	}
}
