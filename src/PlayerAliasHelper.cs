using UnityEngine;

/// <summary>
/// The player's name for the labels: the signed-in alias, or the localized first-player name when
/// nobody is signed in, cut to Definitions.PLAYER_NAME_MAX_CHARS characters.
/// </summary>
public static class PlayerAliasHelper
{
	private const string PLAYER1_TXT = "Player1Text";

	public static string GetTrimmedPlayerAlias()
	{
		string alias = GameCenterWrapperFactory.GetInstanceForCurrentDevice().GetPlayerAlias();
		if(string.IsNullOrEmpty(alias))
		{
			alias = BELVONIALocalizer.LocalizeText(PLAYER1_TXT);
		}
		if(alias.Length > Definitions.PLAYER_NAME_MAX_CHARS)
		{
			alias = alias.Substring(0, Definitions.PLAYER_NAME_MAX_CHARS);
		}
		return alias;
	}
}
