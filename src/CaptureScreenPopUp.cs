/*
 * On start, shows the screenshot texture held by FacebookPost in an image, as a sprite that covers
 * the whole texture and has a centred pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenPopUp : MonoBehaviour
{
    [SerializeField]
    private Image ScreenPhoto;

	void Start ()
    {
        ScreenPhoto.sprite = Sprite.Create(Provider.Instance.FacebookPost.screenshotTexture, new Rect(0, 0, Provider.Instance.FacebookPost.screenshotTexture.width, Provider.Instance.FacebookPost.screenshotTexture.height), new Vector2(0.5f, 0.5f));
    }
}
