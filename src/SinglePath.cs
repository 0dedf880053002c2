using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object along a path of points in `time` seconds, position and rotation alike.
/// The path starts where the object is (or at SetInitialLocation) and goes through `points`:
/// moveToEnd and AddNewPoint go forward to the last point, ReturnToMainPath goes back to the
/// first. On the main camera the points lead from the menu view to the game; on the character
/// the path is copied from a level's path, and at its end the character leaves it in the
/// direction of the last stretch.
/// </summary>
public class SinglePath : MonoBehaviour
{
	/// <summary>
	/// When set, a game started from the main menu adds the main camera's place to its path and
	/// flies it along the path to the game, where the in-game screen is shown (ShowHud). On unless
	/// turned off.
	/// </summary>
	public static bool updatePath = true;

	public Transform[] points;
	public float time = 3f;
	public bool paused = true;
	/// <summary>When set, the in-game screen is shown as soon as the path ends.</summary>
	public bool ShowHud;

	private List<Vector3> _positions = new List<Vector3>();
	private List<Quaternion> _rotations = new List<Quaternion>();
	private float _elapsed;

	void Update()
	{
		if (paused || _positions.Count == 0)
		{
			return;
		}

		_elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(_elapsed / time) : 1f;
		PlaceAt(t * CalculateDistance());
		if (t >= 1f)
		{
			PathEnded();
		}
	}

	/// <summary>
	/// Takes the points and the settings of another path.
	/// </summary>
	public void CopyComponent(SinglePath source)
	{
		points = source.points;
		time = source.time;
		paused = source.paused;
		ShowHud = source.ShowHud;
	}

	/// <summary>
	/// The path will start at this position, with the object's rotation, and go through the points.
	/// </summary>
	public void SetInitialLocation(Vector3 position)
	{
		SetPath(position, false);
	}

	/// <summary>
	/// The length of the path, from its start through every point.
	/// </summary>
	public float CalculateDistance()
	{
		if (_positions.Count == 0)
		{
			SetPath(transform.position, false);
		}

		float distance = 0f;
		for (int i = 1; i < _positions.Count; i++)
		{
			distance += Vector3.Distance(_positions[i - 1], _positions[i]);
		}
		return distance;
	}

	/// <summary>
	/// Starts the move to the last point. A character controller on the object is switched off
	/// meanwhile, so that nothing else moves it.
	/// </summary>
	public void moveToEnd()
	{
		if (_positions.Count == 0)
		{
			SetPath(transform.position, false);
		}

		CharacterController controller = GetComponent<CharacterController>();
		if (controller)
		{
			controller.enabled = false;
		}

		_elapsed = 0f;
		paused = false;
	}

	/// <summary>
	/// The object's place becomes the start of the path, and it flies from there to the last point.
	/// </summary>
	public void AddNewPoint()
	{
		SetPath(transform.position, false);
		moveToEnd();
	}

	/// <summary>
	/// Flies from the object's place back through the points to the first one.
	/// </summary>
	public void ReturnToMainPath()
	{
		SetPath(transform.position, true);
		_elapsed = 0f;
		paused = false;
	}

	private void SetPath(Vector3 start, bool backwards)
	{
		_positions.Clear();
		_rotations.Clear();
		_positions.Add(start);
		_rotations.Add(transform.rotation);
		if (points == null)
		{
			return;
		}

		for (int i = 0; i < points.Length; i++)
		{
			Transform point = points[backwards ? points.Length - 1 - i : i];
			_positions.Add(point.position);
			_rotations.Add(point.rotation);
		}
	}

	private void PlaceAt(float distance)
	{
		int last = _positions.Count - 1;
		for (int i = 0; i < last; i++)
		{
			float stretch = Vector3.Distance(_positions[i], _positions[i + 1]);
			if (distance <= stretch || i == last - 1)
			{
				float t = stretch > 0f ? Mathf.Clamp01(distance / stretch) : 1f;
				transform.position = Vector3.Lerp(_positions[i], _positions[i + 1], t);
				transform.rotation = Quaternion.Slerp(_rotations[i], _rotations[i + 1], t);
				return;
			}
			distance -= stretch;
		}
		transform.position = _positions[last];
		transform.rotation = _rotations[last];
	}

	private void PathEnded()
	{
		paused = true;

		if (ShowHud)
		{
			ShowHud = false;
			MenuManager.saveScreen = MenuManager.Screens.INGAME_REGULAR;
		}

		Character character = GetComponent<Character>();
		if (character && _positions.Count > 1)
		{
			int last = _positions.Count - 1;
			character.RemovePath((_positions[last] - _positions[last - 1]).normalized);
		}
	}
}
