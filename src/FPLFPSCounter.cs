/*
 * Counts Update calls and, once more than a second has passed since the last report, writes the
 * count as "FPS : n" to the BELVONIAText or, when that is unset, to the GUIText.
 */
using UnityEngine;

public class FPLFPSCounter : MonoBehaviour
{
	public BELVONIAText text;
	public GUIText textGUI;


	private int _framesSinceLastSecond;
	private float _lastSecond;


	private void Awake()
	{
		if( text == null )
		{
			text = GetComponent<BELVONIAText>();
		}
	}
	

	private void Update()
	{
		UpdateRenderedFrame();
	}
	
	private void OnPostRender()
	{
		
	}


	private void UpdateRenderedFrame()
	{
		if( Time.time > ( _lastSecond + 1.0f ) )
		{
			if( text )
			{
				text.Text = "FPS : " + _framesSinceLastSecond.ToString();
			}
			else if( textGUI )
			{
				textGUI.text = "FPS : " + _framesSinceLastSecond.ToString();
			}
			
			_lastSecond = Time.time;
			_framesSinceLastSecond = 0;
		}
		else
		{
			// The frame that triggers a report is not counted, and counting restarts from zero on
			// the next frame.
			_framesSinceLastSecond++;
		}
	}
	
}
