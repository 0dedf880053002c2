using UnityEngine;

/// <summary>
/// Remembers where its object started (local position, rotation and scale) and puts it back there
/// on request, optionally stopping its rigidbody and resetting the children that have one too.
/// </summary>
public class ResetScript : MonoBehaviour
{
    public bool triggerChildObjects;    // also reset the children that carry a ResetScript
    public bool resetRigidBody = true;  // also stop the object's rigidbody

    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private Vector3 _startScale;

    void Awake()
    {
        SavePlacement();
    }

    private void SavePlacement()
    {
        _startPosition = transform.localPosition;
        _startRotation = transform.localRotation;
        _startScale = transform.localScale;
    }

    /// <summary>
    /// Sets the options and puts the object back; with reset, where it is now becomes its start.
    /// </summary>
    public void Reset(bool reset, bool triggerChildObjects, bool resetRigidBody)
    {
        this.triggerChildObjects = triggerChildObjects;
        this.resetRigidBody = resetRigidBody;
        if (reset)
        {
            SavePlacement();
        }
        ResetObject();
    }

    public void ResetObject()
    {
        transform.localPosition = _startPosition;
        transform.localRotation = _startRotation;
        transform.localScale = _startScale;
        if (resetRigidBody && rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
        if (triggerChildObjects)
        {
            foreach (ResetScript child in GetComponentsInChildren<ResetScript>())
            {
                if (child != this)
                {
                    child.ResetObject();
                }
            }
        }
    }
}
