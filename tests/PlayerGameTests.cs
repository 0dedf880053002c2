using System;
using System.Collections.Generic;
using PlayerHost;
using UnityEngine;
using Xunit;

// A whole single-player game played through the Player's own commands, from the first launch (with the tutorial)
// to the scorecard.
public class PlayerGameTests
{
	[Fact]
	public void SinglePlayerGameScorecardShowsTheTenPinTotalOfThePinsCounted()
	{
		using (new EngineTestScope())
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");   // no message server
			try
			{
				Program.Launch();
				Play("seconds 10", "tap playButton", "seconds 8");
				int shots = 0;
				for (int step = 0; MenuManager.saveScreen != MenuManager.Screens.SINGLE_SCORECARD; step++)
				{
					Assert.True(step < 1500, "stuck on " + MenuManager.saveScreen);
					RegularCharacter bear = (RegularCharacter)UnityEngine.Object.FindObjectOfType(typeof(RegularCharacter));
					if (Time.timeScale == 0f)
					{
						Play("tap 512 400");   // the tutorial's steer step holds the game until a tap
					}
					else if (MenuManager.saveScreen == MenuManager.Screens.INGAME_REGULAR && bear.IsReadyToPlay() && !bear.IsShoting())
					{
						Play("press 512 300", "move 512 250", "move 512 200", "move 512 150", "move 512 100", "move 512 60", "release");
						// Past the tutorial, two shots are steered left for a moment on the way, to leave pins standing.
						bool steer = TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP && (shots == 5 || shots == 6);
						Play(steer ? "seconds 1.5" : "seconds 1");
						if (steer) Play("press 112 54", "release");
						shots++;
					}
					else if (MenuManager.saveScreen == MenuManager.Screens.CRATES_SCREEN)
					{
						Play(GameObject.Find("PlayButton") != null ? "tap PlayButton" : "tap CrateTap", "seconds 1");
					}
					else if (MenuManager.saveScreen == MenuManager.Screens.BOOST_SELECT)
					{
						Play("tap BoostButtons_0");
					}
					else
					{
						Play("seconds 1");
					}
				}
				Play("seconds 2");

				// The pins counted for each shot, as the game holds them, and the ten-pin total worked out here.
				Game game = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame;
				List<int> rolls = new List<int>();
				for (int frame = 0; frame < 10; frame++)
				{
					foreach (int pins in game.PlayerScores[frame].Scores)
					{
						if (pins != -1) rolls.Add(pins);
					}
				}
				int total = 0, roll = 0;
				for (int frame = 0; frame < 10; frame++)
				{
					if (rolls[roll] == 10)
					{
						total += 10 + rolls[roll + 1] + rolls[roll + 2];
						roll += 1;
					}
					else if (rolls[roll] + rolls[roll + 1] == 10)
					{
						total += 10 + rolls[roll + 2];
						roll += 2;
					}
					else
					{
						total += rolls[roll] + rolls[roll + 1];
						roll += 2;
					}
				}
				Assert.InRange(total, 1, 299);   // the steered shots leave pins standing

				SingleScoreCardMenuScreen card = (SingleScoreCardMenuScreen)UnityEngine.Object.FindObjectOfType(typeof(SingleScoreCardMenuScreen));
				Assert.Equal((total + game.GetTotalPolarScoreBonus()).ToString(), card.score.Text);
				Assert.Empty(Engine.Exceptions);
			}
			finally
			{
				Environment.SetEnvironmentVariable("http_proxy", null);
			}
		}
	}

	static void Play(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Command(command);
		}
	}
}
