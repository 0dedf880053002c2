// Small working replacement for the iTween tweening library: Hash, MoveTo, RotateAdd, ValueTo and LookTo with the keys the game passes, run in game time; onupdate and oncomplete are sent by name.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running tween: a component on the object it moves, removed when it ends. Keys read: time (1 s
/// when absent), easetype ("linear"; otherwise an ease-out curve), looptype ("pingPong" goes back and
/// forth for ever), position or x/y/z, amount, from/to, looktarget with axis, onupdate, oncomplete,
/// oncompletetarget and oncompleteparams.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { Move, RotateAdd, Value, Look }

	Kind _kind;
	float _time = 1f;
	float _elapsed;
	bool _linear;
	bool _pingPong;
	bool _backwards;
	Vector3 _fromVector;
	Vector3 _toVector;
	Quaternion _fromRotation;
	Quaternion _toRotation;
	float _fromValue;
	float _toValue;
	string _onUpdate;
	string _onComplete;
	GameObject _onCompleteTarget;
	object _onCompleteParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Moves the object to "position", or to "x", "y", "z" (axes not given stay), in world space.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Move);
		Vector3 to = args.Contains("position") ? (Vector3)args["position"] : target.transform.position;
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
		tween._fromVector = target.transform.position;
		tween._toVector = to;
	}

	/// <summary>Turns the object by "amount" (Euler degrees) about its own axes.</summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.RotateAdd);
		tween._fromRotation = target.transform.localRotation;
		tween._toVector = (Vector3)args["amount"];
	}

	/// <summary>Sends each value between "from" and "to" to the "onupdate" method of the object.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Value);
		tween._fromValue = Convert.ToSingle(args["from"]);
		tween._toValue = Convert.ToSingle(args["to"]);
	}

	/// <summary>Turns the object to face "looktarget"; with "axis" only that axis turns.</summary>
	public static void LookTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Look);
		Transform transform = target.transform;
		tween._fromRotation = transform.rotation;
		Vector3 look = Quaternion.LookRotation((Vector3)args["looktarget"] - transform.position, Vector3.up).eulerAngles;
		if (args.Contains("axis"))
		{
			Vector3 kept = transform.rotation.eulerAngles;
			string axis = (string)args["axis"];
			look = new Vector3(axis == "x" ? look.x : kept.x, axis == "y" ? look.y : kept.y, axis == "z" ? look.z : kept.z);
		}
		tween._toRotation = Quaternion.Euler(look);
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		if (args.Contains("time")) tween._time = Convert.ToSingle(args["time"]);
		tween._linear = (args["easetype"] as string) == "linear";
		tween._pingPong = (args["looptype"] as string) == "pingPong";
		tween._onUpdate = args["onupdate"] as string;
		tween._onComplete = args["oncomplete"] as string;
		tween._onCompleteParams = args["oncompleteparams"];
		GameObject completeTarget = args["oncompletetarget"] as GameObject;
		tween._onCompleteTarget = ReferenceEquals(completeTarget, null) ? target : completeTarget;
		return tween;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		float eased = t < 1f && !_linear ? 1f - Mathf.Pow(2f, -10f * t) : t;
		Apply(_backwards ? 1f - eased : eased);
		if (t < 1f)
			return;

		if (!string.IsNullOrEmpty(_onComplete) && _onCompleteTarget)
			_onCompleteTarget.SendMessage(_onComplete, _onCompleteParams, SendMessageOptions.DontRequireReceiver);

		if (_pingPong)
		{
			_backwards = !_backwards;
			_elapsed = 0f;
			return;
		}
		Destroy(this);
	}

	void Apply(float eased)
	{
		switch (_kind)
		{
		case Kind.Move:
			transform.position = Vector3.Lerp(_fromVector, _toVector, eased);
			break;
		case Kind.RotateAdd:
			transform.localRotation = _fromRotation * Quaternion.Euler(_toVector * eased);
			break;
		case Kind.Value:
			if (!string.IsNullOrEmpty(_onUpdate))
				gameObject.SendMessage(_onUpdate, Mathf.Lerp(_fromValue, _toValue, eased), SendMessageOptions.DontRequireReceiver);
			break;
		case Kind.Look:
			transform.rotation = Quaternion.Slerp(_fromRotation, _toRotation, eased);
			break;
		}
	}
}
