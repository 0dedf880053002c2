using UnityEngine;

/// <summary>
/// A bowling pin of the rack. It stands still until the pin manager starts the pins' physics;
/// once struck (by the bear, another pin, a snowball or a boost) it falls under gravity, and it
/// counts as down when it tilts over, drops below the deck or is pushed off its spot.
/// </summary>
public class Pin : MonoBehaviour
{
    private const float DOWN_ANGLE = 45f;

    public float headHeight = 0.3f;    // height (local) of the pin's head, where a hit pushes it
    public float fallDistance = 0.3f;  // dropping this far below its spot counts as down
    public float moveDistance = 1f;    // moving this far off its spot counts as down

    private bool _shooted;
    private bool _isHit;
    private bool _hitByPin;
    private bool _isDown;
    private float _hitTime;
    private float _tipTime;
    private Vector3 _spot;
    private Quaternion _standRotation = Quaternion.identity;

    public bool Shooted
    {
        get { return _shooted; }
        set { _shooted = value; }
    }

    /// <summary>
    /// Once down, a pin stays down until it is stood up again.
    /// </summary>
    public bool IsDown
    {
        get
        {
            CheckDown();
            return _isDown;
        }
    }

    public bool IsHit
    {
        get { return _isHit; }
    }

    /// <summary>
    /// Whether a pin already moving struck this one during the shot.
    /// </summary>
    public bool HitByPin
    {
        get { return _hitByPin; }
    }

    /// <summary>
    /// Seconds from the first hit until the pin went down (0 while standing).
    /// </summary>
    public float TipTime
    {
        get { return _tipTime; }
    }

    private void Awake()
    {
        _spot = transform.position;
        _standRotation = transform.rotation;
    }

    /// <summary>
    /// Puts the pin up on a spot, still and held in place, with no hit recorded.
    /// </summary>
    public void Stand(Vector3 spot, Quaternion rotation)
    {
        _spot = spot;
        _standRotation = rotation;
        transform.position = spot;
        transform.rotation = rotation;
        _shooted = false;
        _isHit = false;
        _hitByPin = false;
        _isDown = false;
        _tipTime = 0f;
        if (rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }
        MenuManager.SetVisible(gameObject, true);
    }

    /// <summary>
    /// Stands the pin up again where it is now, for the next shot.
    /// </summary>
    public void StandInPlace()
    {
        Vector3 spot = transform.position;
        spot.y = _spot.y;
        Stand(spot, _standRotation);
    }

    /// <summary>
    /// Lets the pin move when struck. It keeps no gravity until a hit knocks it.
    /// </summary>
    public void StartPhysics()
    {
        if (rigidbody)
        {
            rigidbody.isKinematic = false;
            rigidbody.WakeUp();
        }
    }

    /// <summary>
    /// Whether the pin has stopped moving.
    /// </summary>
    public bool IsStill()
    {
        return !rigidbody || rigidbody.isKinematic || rigidbody.IsSleeping();
    }

    /// <summary>
    /// The bear, or a boost around it, struck the pin.
    /// </summary>
    public void OnCollisionWithCharacter(bool hitByBoost)
    {
        Knock();
        if (!hitByBoost)
        {
            BELVONIASoundManager.Instance.PlaySFX(Definitions.PINS_SINGLE_HIT);
        }
    }

    private void OnCollisionEnter(Collision pCol)
    {
        if (pCol.gameObject.tag == Definitions.PLAYER_TAG)
        {
            OnCollisionWithCharacter(false);
            Boost boost = BoostManager.Singleton.SelectedBoost;
            if (boost != null && boost.GetPowerType() == Boost.POWER_TYPE.INFLATE_TYPE)
            {
                RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.AddPinHitByBoostBonus(Boost.POWER_TYPE.INFLATE_TYPE, gameObject);
            }
            Push(pCol);
        }
        else if (pCol.gameObject.GetComponent<SnowBallBullet>())
        {
            Knock();
            Boost boost = BoostManager.Singleton.SelectedBoost;
            Boost.POWER_TYPE type = boost != null ? boost.GetPowerType() : Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE;
            RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.AddPinHitByBoostBonus(type, gameObject);
            BELVONIASoundManager.Instance.PlaySFX(Definitions.SNOWBALL_HIT);
            Push(pCol);
        }
        else
        {
            Pin other = pCol.gameObject.GetComponent<Pin>();
            // Only the pin that stood still counts as hit by a pin; the moving one was already hit.
            if (other && other.IsHit && !_isHit)
            {
                _hitByPin = true;
                Knock();
                Push(pCol);
            }
        }
    }

    private void Knock()
    {
        if (!_isHit)
        {
            _isHit = true;
            _hitTime = Time.time;
        }
        if (rigidbody && !rigidbody.isKinematic)
        {
            rigidbody.useGravity = true;
        }
    }

    /// <summary>
    /// Pushes the pin at its head along the striker's approach, so that it tips over.
    /// </summary>
    private void Push(Collision pCol)
    {
        if (rigidbody && !rigidbody.isKinematic)
        {
            float mass = pCol.rigidbody ? pCol.rigidbody.mass : rigidbody.mass;
            rigidbody.AddForceAtPosition(pCol.relativeVelocity * mass, transform.TransformPoint(Vector3.up * headHeight));
        }
    }

    private void CheckDown()
    {
        if (_isDown)
        {
            return;
        }
        bool tilted = Vector3.Angle(transform.up, _standRotation * Vector3.up) > DOWN_ANGLE;
        bool dropped = transform.position.y < _spot.y - fallDistance;
        Vector3 offSpot = transform.position - _spot;
        offSpot.y = 0f;
        if (tilted || dropped || offSpot.magnitude > moveDistance)
        {
            _isDown = true;
            _tipTime = _isHit ? Time.time - _hitTime : 0f;
        }
    }

    private void Update()
    {
        CheckDown();
    }
}
