using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Works out after each shot how far the player has got with each achievement, from the main
/// character's game events, the frames the current player has bowled and the all-time counters
/// kept in PlayerPrefs, and registers that progress with the AchievementManager. The manager keeps
/// only increases, so the same progress can be registered after every shot.
/// </summary>
public class AchievementChecker
{
	// Achievement ids, as in Resources Xmls/Achievement_data.
	private const string FIRST_STRIKE = "first_strike";
	private const string FIRST_SPARE = "first_spare";
	private const string TURKEY = "turkey";
	private const string PERFECT_GAME = "perfect_game";
	private const string SPLIT_7_10 = "split_7_10";
	private const string GUTTER = "gutter";
	private const string SNOWBALL = "snowball";
	private const string BALLOONS = "balloons_10";
	private const string CRATES = "crates_10";
	private const string FIRST_GAME = "first_game";
	private const string GAMES = "games_10";

	private const int TOTAL_PINS = 10;
	private const int LAST_ROUND = 9;
	private const int TURKEY_STRIKES = 3;
	private const int PERFECT_GAME_STRIKES = 12;
	private const int BALLOONS_GOAL = 10;
	private const int CRATES_GOAL = 10;
	private const int GAMES_GOAL = 10;

	private RegularCharacter _mainCharacter;

	public RegularCharacter MainCharacter
	{
		get { return _mainCharacter; }
		set { _mainCharacter = value; }
	}

	/// <summary>
	/// Called once the pins of the shot bowled at currentRound and currentTurn (1 for the first
	/// shot of a frame) have been counted.
	/// </summary>
	public void Check(int currentRound, int currentTurn)
	{
		Player player = RegularGameplayManager.Singleton.CurrentPlayer;
		List<bool> strikes = new List<bool>();
		bool lastShotSpare = ReadShots(player.PlayerGame, currentRound, currentTurn, strikes);

		if(strikes.Count > 0 && strikes[strikes.Count - 1])
			Register(FIRST_STRIKE, 100);
		if(lastShotSpare)
			Register(FIRST_SPARE, 100);

		Register(TURKEY, CountTrailingStrikes(strikes) * 100 / TURKEY_STRIKES);
		// A perfect game needs every shot so far to be a strike.
		if(!strikes.Contains(false))
			Register(PERFECT_GAME, strikes.Count * 100 / PERFECT_GAME_STRIKES);

		// The split event is set after the shot that left the 7-10 split, so it is still there when
		// the next shot clears the rack.
		if(lastShotSpare && _mainCharacter.HasDoneEvent(Character.GameEvent.SPLIT_7_10))
			Register(SPLIT_7_10, 100);

		if(_mainCharacter.HasDoneEvent(Character.GameEvent.FALL_IN_GUTTER))
			PlayerPrefs.SetInt(Definitions.HAS_FALLEN_IN_GUTTER_KEY, 1);
		Register(GUTTER, GetCounter(Definitions.HAS_FALLEN_IN_GUTTER_KEY) * 100);

		if(_mainCharacter.HasDoneEvent(Character.GameEvent.SNOWBALL_BOOST_USED))
			Register(SNOWBALL, 100);

		Register(BALLOONS, GetCounter(Definitions.POPPED_BALLONS_KEY) * 100 / BALLOONS_GOAL);
		Register(CRATES, GetCounter(Definitions.COLLECTED_CRATES_KEY) * 100 / CRATES_GOAL);

		// The completed-games counter goes up after the last shot has been checked, so the game
		// this shot finished is added here.
		int completedGames = GetCounter(Definitions.COMPLETED_GAMES_KEY);
		if(player.IsPlayerGameFinished)
			++completedGames;
		Register(FIRST_GAME, completedGames * 100);
		Register(GAMES, completedGames * 100 / GAMES_GOAL);
	}

	/// <summary>
	/// Adds to strikes one entry per shot bowled up to currentTurn of currentRound, true for a
	/// strike, and returns whether the last of those shots cleared a rack that was already hit
	/// (a spare). Frames 0 to 8 end when their rack is down; the last frame racks the pins again.
	/// </summary>
	private bool ReadShots(Game game, int currentRound, int currentTurn, List<bool> strikes)
	{
		bool lastShotSpare = false;
		for(int round = 0; round <= currentRound && round < game.PlayerScores.Count; ++round)
		{
			int[] scores = game.PlayerScores[round].Scores;
			int shots = round == currentRound ? Mathf.Min(currentTurn, scores.Length) : scores.Length;
			int standing = TOTAL_PINS;
			bool freshRack = true;
			lastShotSpare = false;
			for(int shot = 0; shot < shots && standing > 0 && scores[shot] >= 0; ++shot)
			{
				strikes.Add(freshRack && scores[shot] == TOTAL_PINS);
				lastShotSpare = !freshRack && scores[shot] >= standing;
				standing -= scores[shot];
				freshRack = standing <= 0;
				if(freshRack && round == LAST_ROUND)
					standing = TOTAL_PINS;
			}
		}
		return lastShotSpare;
	}

	private int CountTrailingStrikes(List<bool> strikes)
	{
		int count = 0;
		for(int i = strikes.Count - 1; i >= 0 && strikes[i]; --i)
			++count;
		return count;
	}

	private int GetCounter(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	private void Register(string achievementId, int progress)
	{
		if(progress > 0)
			AchievementManager.Instance.RegisterAchievementProgress(achievementId, progress);
	}
}
