/*
 * Holds one clickable rectangle on a message image and what a click does there: close the message
 * or open a URL. CreateFromHashTable builds an area from one table entry and keeps both a parsed
 * Rect and the raw "x,y,width,height" text. Once BaseImageSize is set, UpdateBoundsRelativeToRect
 * moves the rect from image pixels into screen space over the shown image. The Rect and the
 * Vector3 size are not serialized, so the OnDeserialized hook rebuilds both from the text and the
 * two size floats, which puts a restored area back in image pixels.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class PBClickTargetArea
{
	/// <summary>
	/// Holds image pixels until UpdateBoundsRelativeToRect runs and screen coordinates after it;
	/// OnDeserialized rebuilds it from _boundsString.
	/// </summary>
	[System.NonSerialized]private Rect _clickAreaBounds;
    private string _boundsString;
    private PBClickAreaAction _action;
	[System.NonSerialized]private Vector3 _baseImageSize;

	/// <summary>
	/// Float copies of BaseImageSize's x and y, which the setter keeps in step, because the Vector3
	/// itself is not serialized.
	/// </summary>
	private float _baseImageSizeWidth;
	private float _baseImageSizeHeight;

	private bool _active;

	private string _actionURL;

    public enum PBClickAreaAction
    {
        UNKNOWN=0,
        CLOSE=1,
        URL=2
    }

    public PBClickTargetArea(Rect bounds, string boundsString, PBClickAreaAction action)
    {
        _clickAreaBounds = bounds;
        _boundsString = boundsString;
        _action = action;
    }

	public PBClickTargetArea(Rect bounds, string boundsString, PBClickAreaAction action, string url)
	{
		_clickAreaBounds  = bounds;
		_boundsString = boundsString;
		_action = action;
		_actionURL = url;
	}


    public PBClickAreaAction Action
    {
        get  { return _action; }
    }

    public Rect ClickAreaBounds
    {
        get  { return _clickAreaBounds; }
    }

    public string BoundsString
    {
        get { return _boundsString; }
    }

	public Vector3 BaseImageSize
	{
		get { return _baseImageSize; }
		set
		{
			_baseImageSize = value;
			_baseImageSizeWidth = value.x;
			_baseImageSizeHeight = value.y;
		}
	}

	public bool IsActive
	{
		get { return _active; }
		set { _active = value; }
	}

	public string ActionURL 
	{
		get { return _actionURL; }
	}

    /// <summary>
    /// Null gives UNKNOWN, exactly "CLOSE" gives CLOSE, and any other text gives URL, so the action
    /// text itself serves as the link.
    /// </summary>
    public static PBClickAreaAction GetActionFromString(string actionString)
    {
        PBClickAreaAction action = PBClickAreaAction.UNKNOWN;

        if (actionString != null)
        {
            switch (actionString)
            {
            case "CLOSE":
                action = PBClickAreaAction.CLOSE;
                break;
            default:
                action = PBClickAreaAction.URL;
                break;
            }
        }

        return action;
    }

    /// <summary>
    /// x and y go through float.Parse but width and height through int.Parse, so a fractional width
    /// such as "10.5" throws. A missing key or a bad number is caught and logged, and the method
    /// returns null instead of throwing.
    /// </summary>
    public static PBClickTargetArea CreateFromHashTable(Hashtable table)
    {
        PBClickTargetArea area = null;

        try
        {
            object xPos = table["x"];
            object yPos = table["y"];
            object theWidth = table["width"];
            object theHeight = table["height"];
            string strAction = table["action"] as string;
            Vector3 areaPosition = new Vector3(float.Parse(xPos.ToString()), float.Parse(yPos.ToString()), 0);
            Vector3 areaSize = new Vector3(int.Parse(theWidth.ToString()), int.Parse(theHeight.ToString()), 1);

            Rect areaBounds = new Rect(areaPosition.x, areaPosition.y, areaSize.x, areaSize.y);

            PBClickAreaAction action = GetActionFromString(strAction);

            // The raw values are kept as text because serialization restores the bounds from this
            // string, not from the Rect.
            string boundsString = xPos.ToString() + "," + yPos.ToString() + "," + theWidth.ToString() + "," + theHeight.ToString();

			if (action == PBClickAreaAction.URL)
			{
				area = new PBClickTargetArea(areaBounds, boundsString, action, strAction);
			}
			else
			{
            	area = new PBClickTargetArea(areaBounds, boundsString, action);
			}

        }
        catch (Exception e)
        {
            Debug.LogError("Unexpected format in hash table: " + e.ToString());
        }

        return area;
    }

	/// <summary>
	/// Example: a base size of 200x100 shown in a parent at (10,20) sized 400x200 gives scales of
	/// 0.5. An area at (20,10) sized 40x30 has baseline 90 and top 60, and becomes (50,140) sized
	/// 80x60. Each call starts from the current bounds, so they should still be in image pixels and
	/// BaseImageSize should already be set.
	/// </summary>
	public void UpdateBoundsRelativeToRect(Rect parentRect)
	{
		float scaleWidth = _baseImageSize.x / parentRect.width;
		float scaleHeight = _baseImageSize.y / parentRect.height;

		float clickYBaseline = _baseImageSize.y - _clickAreaBounds.y;  // Substract the clickarea's Y to the base y position of the image (height) so the origin of the image is flipped
		float clickYPositionWithHeight = clickYBaseline - _clickAreaBounds.height; // Make the Y position to be relative to the height of the image and to its top left position.

		_clickAreaBounds = new Rect(parentRect.x + _clickAreaBounds.x/ scaleWidth, parentRect.y + (clickYPositionWithHeight/scaleHeight), _clickAreaBounds.width/ scaleWidth, _clickAreaBounds.height/ scaleHeight);
	}

    [System.Runtime.Serialization.OnDeserialized]
    void OnClickTargetAreaDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
        // Only a string with exactly four parts restores the Rect; any other count leaves the
        // bounds at their default.
        string[] splitBounds = _boundsString.Split(',');

        if (splitBounds.Length == 4)
        {
            string xPos = splitBounds[0];
            string yPos = splitBounds[1];
            string theWidth = splitBounds[2];
            string theHeight = splitBounds[3];
            Vector3 areaPosition = new Vector3(float.Parse(xPos), float.Parse(yPos), 0);
            Vector3 areaSize = new Vector3(int.Parse(theWidth), int.Parse(theHeight), 1);

            Rect areaBounds = new Rect(areaPosition.x, areaPosition.y, areaSize.x, areaSize.y);

            _clickAreaBounds = areaBounds;
        }


		_baseImageSize = new Vector3(_baseImageSizeWidth, _baseImageSizeHeight, 1);
    }

	public override string ToString ()
	{
		return string.Format ("[PBClickTargetArea: Action={0}, ClickAreaBounds={1}, BoundsString={2}, BaseImageSize={3}, IsActive={4}, ActionURL={5}]", Action, ClickAreaBounds, BoundsString, BaseImageSize, IsActive, ActionURL);
	}
}
