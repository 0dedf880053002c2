using UnityEngine;

/// <summary>
/// The feel of a piece of ground under the bear: how fast it may speed up on it, whether it may
/// steer, and whether it spins. Where several lie under the bear, the highest priority wins.
/// </summary>
public class FrictionTerrain : MonoBehaviour
{
    public int priority;
    public float friction = 10f;
    public bool allowStearing = true;
    public bool rotatePlayer;

    private float _startFriction;
    private bool _startAllowStearing;
    private bool _startRotatePlayer;

    void Awake()
    {
        _startFriction = friction;
        _startAllowStearing = allowStearing;
        _startRotatePlayer = rotatePlayer;
    }

    /// <summary>
    /// Puts the terrain's settings back to the ones it was set up with.
    /// </summary>
    public void UpdateFriction()
    {
        friction = _startFriction;
        allowStearing = _startAllowStearing;
        rotatePlayer = _startRotatePlayer;
    }
}
