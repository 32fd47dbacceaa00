/*
 * Card helpers for the room scene, reached through a static instance that Awake sets to the last
 * awakened component. They swap a card's sprite from another card, restore the default card face,
 * and move a card between two transforms over several frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class RoomHelper : MonoBehaviour
{
    static RoomHelper instance;
    public static RoomHelper Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The target may be a UI Image or a SpriteRenderer, with Image checked first; the source must
    /// carry a SpriteRenderer.
    /// </summary>
    public void ChangeCard(GameObject targetCard, GameObject sourceCard)
    {
        if (targetCard.GetComponent<Image>() != null)
        {
            targetCard.GetComponent<Image>().sprite = sourceCard.GetComponent<SpriteRenderer>().sprite;
        }
        else if (targetCard.GetComponent<SpriteRenderer>() != null)
        {
            targetCard.GetComponent<SpriteRenderer>().sprite = sourceCard.GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// Also restores the player's cards to full alpha, even when targetCard is null.
    /// </summary>
    public void CardToDafault(GameObject targetCard)
    {
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
        {
            SingletonCustom<RoomGameManager>.Instance.playerController.SetCardsAlpha(1);
        }
        if (targetCard != null)
        {
            if (targetCard.GetComponent<Image>() != null)
            {
                targetCard.GetComponent<Image>().sprite = SingletonCustom<RoomGameManager>.Instance.defaultCard.GetComponent<SpriteRenderer>().sprite;
            }
            else if (targetCard.GetComponent<SpriteRenderer>() != null)
            {
                targetCard.GetComponent<SpriteRenderer>().sprite = SingletonCustom<RoomGameManager>.Instance.defaultCard.GetComponent<SpriteRenderer>().sprite;
            }

        }
    }

    /// <summary>
    /// Progress rises by 0.03 per step, so about 34 steps run, each waiting time/100; for time = 1
    /// that is roughly 34 waits of 0.01 s. After the loop the card is placed exactly on finishPos.
    /// </summary>
    public IEnumerator MoveCard(float time, Transform startPos, Transform finishPos, GameObject card, bool rotate = true)
    {
        float progress = 0;
        float delta = time / 100;
        while (progress < 1)
        {
            card.transform.position = Vector3.Lerp(startPos.position, finishPos.position, progress);
            if (rotate)
                card.transform.rotation = Quaternion.Lerp(startPos.rotation, finishPos.rotation, progress);
            progress += 0.03f;
            yield return new WaitForSeconds(delta);
        }

        card.transform.position = finishPos.position;
        if (rotate)
            card.transform.rotation = finishPos.rotation;
    }


}
