using UnityEngine;

/// <summary>
/// Tuning panel of the controls screen. Each entry of keys is edited with the slider at the same
/// index, between minValues and maxValues; ApplyChanges saves the values in PlayerPrefs under
/// PREF_KEY names, where the physics, camera and boost code reads them, and SetDefaultValues
/// deletes them so that code falls back to its own values.
/// </summary>
public class DebugPanel : MonoBehaviour
{
	public enum PREF_KEY
	{
		GRAVITY,
		JET_MAX_SPEED,
		SLINGSHOT_CAMERA_DISTANCE,
		SLINGSHOT_CAMERA_HEIGHT,
		SLINGSHOT_CAMERA_FIELD_OF_VIEW,
		SLINGSHOT_CAMERA_TARGET_LOOK_DISTANCE,
		REGULAR_CAMERA_DISTANCE,
		REGULAR_CAMERA_HEIGHT,
		REGULAR_CAMERA_FIELD_OF_VIEW,
		REGULAR_CAMERA_TARGET_LOOK_DISTANCE,
		BALLOON_POP_FORCE_KEY,
		INFLATE_MAX_SIZE,
		SNOWGUN_SHOOTS_KEY,
		JETPACK_ACCEL_KEY
	}

	public PREF_KEY[] keys;
	public FPLUISlider[] sliders;
	/// <summary>
	/// Optional labels that show each value while it is edited.
	/// </summary>
	public BELVONIAText[] valueLabels;
	public float[] minValues;
	public float[] maxValues;
	/// <summary>
	/// Shown while no value has been saved for the key.
	/// </summary>
	public float[] defaultValues;

	void Start()
	{
		for(int i = 0; i < keys.Length; i++)
		{
			sliders[i].ScrollPercentage = (ReadValue(i) - minValues[i]) / (maxValues[i] - minValues[i]);
		}
	}

	void Update()
	{
		for(int i = 0; valueLabels != null && i < valueLabels.Length; i++)
		{
			valueLabels[i].Text = GetValue(i).ToString();
		}
	}

	/// <summary>
	/// Saves the edited values and hands them to the bowler and its camera at once.
	/// </summary>
	public void ApplyChanges()
	{
		for(int i = 0; i < keys.Length; i++)
		{
			if(IsIntegerKey(keys[i]))
			{
				PlayerPrefs.SetInt(keys[i].ToString(), (int)GetValue(i));
			}
			else
			{
				PlayerPrefs.SetFloat(keys[i].ToString(), GetValue(i));
			}
		}

		GameObject player = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);
		if(player)
		{
			player.GetComponent<Character>().UpdateSettings();
		}
	}

	public void SetDefaultValues()
	{
		foreach(PREF_KEY key in keys)
		{
			PlayerPrefs.DeleteKey(key.ToString());
		}
	}

	private float GetValue(int index)
	{
		float value = Mathf.Lerp(minValues[index], maxValues[index], sliders[index].ScrollPercentage);
		return IsIntegerKey(keys[index]) ? Mathf.Round(value) : value;
	}

	private float ReadValue(int index)
	{
		string key = keys[index].ToString();
		if(!PlayerPrefs.HasKey(key))
		{
			return defaultValues[index];
		}
		return IsIntegerKey(keys[index]) ? PlayerPrefs.GetInt(key) : PlayerPrefs.GetFloat(key);
	}

	/// <summary>
	/// The snowball count is read as an int; every other value as a float.
	/// </summary>
	private bool IsIntegerKey(PREF_KEY key)
	{
		return key == PREF_KEY.SNOWGUN_SHOOTS_KEY;
	}
}
