using System;
using UnityEngine;
using Xunit;

// The first scene as FirstSceneBuilder makes it, played through the game's own code as a player would.
public class FirstSceneTests
{
	static void Press(Vector3 point, bool down)
	{
		Input.mousePosition = point;
		Input.SetMouseButton(0, down);
		Engine.RunFrame();
	}

	[Fact]
	public void AGameStartedFromTheMainMenuScoresAThrowPulledAndReleased()
	{
		// The message channel's requests go to the loopback listener, which has no answers queued.
		Environment.SetEnvironmentVariable("http_proxy", LoopbackChannel.Instance.Proxy);
		using (new EngineTestScope())
		{
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
			FirstSceneBuilder.Register();
			Application.LoadLevel(Definitions.FIRST_FRAME_SCENE);
			Engine.RunSeconds(6f);

			Vector3 play = Camera.main.WorldToScreenPoint(GameObject.Find("playButton").transform.position);
			Press(play, true);
			Press(play, false);
			Assert.True(EngineTestScope.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(HudControlPinBowlingScreen)) != null, 500));

			// The sling is pulled from the middle of the screen towards its bottom edge and let go.
			Press(new Vector3(512f, 384f, 0f), true);
			Press(new Vector3(512f, 250f, 0f), true);
			Press(new Vector3(512f, 150f, 0f), true);
			Press(new Vector3(512f, 150f, 0f), false);
			RoundScore firstFrame = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.PlayerScores[0];
			Assert.True(EngineTestScope.RunUntil(() => firstFrame.GetShotScore(0) != -1, 1000));
			Assert.Equal(10, firstFrame.GetShotScore(0));
			Assert.Empty(Engine.Exceptions);
		}
	}
}
