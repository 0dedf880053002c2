/*
 * Captures a camera view into a texture and resizes textures. TakeCameraSnapshot stores one
 * callback and starts a coroutine that renders at the end of the frame. Update on a later frame
 * passes the result to the callback and then destroys it, so a callback needing the pixels
 * afterwards must copy them. A second request made before delivery replaces the stored callback.
 */
using System.Collections;
using UnityEngine;

public class BELVONIATextureUtils : MonoBehaviour
{
	private OnTakeCameraSnapshotComplete _onTakeCameraSnapshotComplete;
	
	private Texture2D _snapshotTexture;
	
	public void TakeCameraSnapshot(Camera snapshotCamera, Vector2 snapshotSize, OnTakeCameraSnapshotComplete onTakeCameraSnapshotComplete)
	{
		_onTakeCameraSnapshotComplete = onTakeCameraSnapshotComplete;
		StartCoroutine(TakeCameraSnapshotAsynchronous(snapshotCamera,snapshotSize));
	}

	public delegate void OnTakeCameraSnapshotComplete(Texture2D snapshot);

	private IEnumerator TakeCameraSnapshotAsynchronous(Camera snapshotCamera, Vector2 snapshotSize)
	{
		yield return new WaitForEndOfFrame();
		Debug.LogError("This code should not be called at this point.");
		RenderTexture textureRender = new RenderTexture((int)snapshotSize.x, (int)snapshotSize.y,24, RenderTextureFormat.ARGB32);
		snapshotCamera.targetTexture = textureRender;
		// An inactive camera object is switched on just for this render and switched back off
		// afterwards.
		bool activateCamera = !snapshotCamera.gameObject.active;
		if(activateCamera)
			snapshotCamera.gameObject.SetActiveRecursively(true);
		snapshotCamera.Render();
		// ReadPixels reads from the active render texture, so it is set before reading and reset
		// to null after.
		RenderTexture.active = textureRender;
		Texture2D texture = new Texture2D(textureRender.width, textureRender.height, TextureFormat.ARGB32, false);
		texture.ReadPixels(new Rect(0, 0, textureRender.width, textureRender.height), 0, 0, false);
		texture.Apply(false, false);
		RenderTexture.active = null;
		
		if(activateCamera)
			snapshotCamera.gameObject.SetActiveRecursively(false);
		_snapshotTexture = texture;
		Destroy(textureRender);
	}

	private void Update()
	{
		if(_snapshotTexture)
		{
			_onTakeCameraSnapshotComplete(_snapshotTexture);
			Destroy(_snapshotTexture);
			_snapshotTexture = null;
			_onTakeCameraSnapshotComplete = null;
		}
	}
	
	public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
	    Color[] rpixels = result.GetPixels(0);
	    // incX simplifies to 1 / targetWidth, so column px % targetWidth maps to u = column /
	    // targetWidth; for width 4 that gives u values of 0, 0.25, 0.5 and 0.75, and rows map the
	    // same way through px / targetWidth.
	    float incX = (1.0f / source.width) * ((float)source.width / targetWidth);
	    float incY = (1.0f / source.height) * ((float)source.height / targetHeight);
	    for(int px = 0; px < rpixels.Length; px++) {
	        rpixels[px] = source.GetPixelBilinear(incX * ((float)px%targetWidth), incY * Mathf.Floor(px/targetWidth));
	    }
	    result.SetPixels(rpixels,0);
	    result.Apply();
	    return result;
	}
}
