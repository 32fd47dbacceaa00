/*
 * Singleton that owns a screenshot camera and its render texture. Awake releases the texture if it
 * is already created and resizes it to the screen, because a created render texture cannot be
 * resized. CaptureScreenshot uses a flag to block overlapping requests, and the flag clears at the
 * end of the frame. Callers read the texture through GetScrenshot and the camera's aspect through
 * GetRatio.
 */
using System.Collections;
using UnityEngine;

public class ScreenShotMaker : Singleton<ScreenShotMaker>
{
    [SerializeField]
    private Camera screenShotCamera;

    [SerializeField]
    private RenderTexture texture;

    private bool captureNow;

    void Awake()
    {
        if (texture.IsCreated())
        {
            texture.Release();
        }
        texture.width = Screen.width;
        texture.height = Screen.height;
    }

	void Start () {
	}

    public void CaptureScreenshot()
    {
        // A second call before the frame ends is ignored, because the flag is still set.
        if (!captureNow)
        {
            captureNow = true;
            StartCoroutine(Capture());
        }
       
    }

    public void EnableCamera(bool enable)
    {
        screenShotCamera.gameObject.SetActive(enable);
    }

    IEnumerator Capture()
    {
        yield return new WaitForEndOfFrame();
        captureNow = false;
    }

    public RenderTexture GetScrenshot()
    {
        return this.texture;
    }

    public float GetRatio()
    {
        // The aspect is the camera's width divided by its height.
        return screenShotCamera.aspect;
    }
}
