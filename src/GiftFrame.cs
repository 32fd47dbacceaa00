/*
 * Holds Inspector-assigned UI references for one gift frame, and lets other code show its photo or
 * reset it to a fallback sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftFrame : MonoBehaviour
{
    public Button frameButton;
    public GameObject description;
    public Text my_name;
    public Text from;
    public Text date;
    public Image photo;
    public Sprite defaultPhoto;

    public void SetVisible()
    {
        // Only the photo's GameObject is activated; description and the Text fields stay as they
        // are.
        photo.gameObject.SetActive(true);
    }
    public void ShowDescription()
    {
        StartCoroutine(_showDescription());
    }
    public IEnumerator _showDescription()
    {
        yield return new WaitForSeconds(2f);
    }
    public void SetDefaulImage()
    {
        // Swaps in defaultPhoto, replacing any sprite set earlier.
        photo.sprite = defaultPhoto;
    }
    void OnDestroy()
    {
        StopCoroutine(_showDescription());
    }
}
