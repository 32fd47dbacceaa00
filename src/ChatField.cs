using System.Collections;
using UnityEngine;

public class ChatField : MonoBehaviour
{
    [SerializeField]
    private GameObject chatField;
    public float speed;

    /// <summary>
    /// Each call starts a new hide timer in place of the older one, so every message stays three
    /// seconds.
    /// </summary>
    public void ShowMessage()
    {
        this.chatField.SetActive(true);
        this.StopAllCoroutines();
        this.StartCoroutine(this.Hide(3f));
    }

    public IEnumerator Hide(float time)
    {
        yield return new WaitForSeconds(time);
        if (this.chatField.activeInHierarchy)
            this.chatField.SetActive(false);
    }
}
