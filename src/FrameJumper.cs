using UnityEngine;

/*******************************************************************************
Name: FrameJumper.cs
Desc: This class manages the texture change of the Plane with the score division.
*******************************************************************************/
public class FrameJumper : MonoBehaviour 
{ 
    private ScoreboardManager _singleton;
    public Texture[] _texturesArray;

    /// <summary>
    /// Initial Setup - Singleton
    /// </summary>
    private void Start()
    {
        _singleton = ScoreboardManager.Singleton;
    }

    /// <summary>
    /// Check frame and update it accordingly
    /// </summary>
    private void Update()
    {
        // The texture is picked by ScoreboardManager.CurrentFrame every frame, so _texturesArray
        // needs one entry per frame index the scoreboard can report.
        gameObject.renderer.material.mainTexture = _texturesArray[_singleton.CurrentFrame];
    }
}
