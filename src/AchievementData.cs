/// <summary>
/// One achievement: its id and texts from the definitions file, and the player's progress (0 to
/// 100) and whether that progress has been reported to the game service. Read from and written to
/// an Achievement tag, as in Resources Xmls/Achievement_data and the player's saved data.
/// </summary>
public class AchievementData
{
	private const string TAG_NAME = "Achievement";
	private const string ID_ATTRIBUTE = "id";
	private const string NAME_ATTRIBUTE = "name";
	private const string DESCRIPTION_ATTRIBUTE = "description";
	private const string PROGRESS_ATTRIBUTE = "progress";
	private const string REPORTED_ATTRIBUTE = "reported";

	private string _id;
	private string _name;
	private string _description = string.Empty;
	private int _progress;
	private bool _reported;

	public AchievementData(string id, string name)
	{
		_id = id;
		_name = name;
	}

	public AchievementData(AchievementData source)
	{
		_id = source._id;
		_name = source._name;
		_description = source._description;
		_progress = source._progress;
		_reported = source._reported;
	}

	public string Id
	{
		get { return _id; }
	}

	public string Name
	{
		get { return _name; }
	}

	public string Description
	{
		get { return _description; }
		set { _description = value; }
	}

	public int Progress
	{
		get { return _progress; }
		set { _progress = value; }
	}

	public bool Reported
	{
		get { return _reported; }
		set { _reported = value; }
	}

	/// <summary>
	/// Builds an achievement from its tag. A tag without an id, or with a progress that is not a
	/// whole number, gives null.
	/// </summary>
	public static AchievementData CreateWithTag(BELVONIATag tag)
	{
		string id = ReadAttribute(tag, ID_ATTRIBUTE);
		if(string.IsNullOrEmpty(id))
			return null;

		int progress = 0;
		string progressText = ReadAttribute(tag, PROGRESS_ATTRIBUTE);
		if(progressText != null && !int.TryParse(progressText, out progress))
			return null;

		AchievementData achievement = new AchievementData(id, ReadAttribute(tag, NAME_ATTRIBUTE) ?? id);
		achievement.Description = ReadAttribute(tag, DESCRIPTION_ATTRIBUTE) ?? string.Empty;
		achievement.Progress = progress;
		bool reported;
		achievement.Reported = bool.TryParse(ReadAttribute(tag, REPORTED_ATTRIBUTE), out reported) && reported;
		return achievement;
	}

	public BELVONIATag ConvertToTag()
	{
		BELVONIATag tag = new BELVONIATag(TAG_NAME);
		tag.SetStringAttribute(ID_ATTRIBUTE, _id);
		tag.SetStringAttribute(NAME_ATTRIBUTE, _name);
		tag.SetStringAttribute(DESCRIPTION_ATTRIBUTE, _description);
		tag.SetStringAttribute(PROGRESS_ATTRIBUTE, _progress.ToString());
		tag.SetStringAttribute(REPORTED_ATTRIBUTE, _reported ? bool.TrueString : bool.FalseString);
		return tag;
	}

	public override string ToString()
	{
		return _id + " (" + _name + "): " + _progress + "%" + (_reported ? " reported" : string.Empty);
	}

	private static string ReadAttribute(BELVONIATag tag, string name)
	{
		return tag.Attributes.ContainsKey(name) ? tag.Attributes[name] : null;
	}
}
