using System.Collections;
using UnityEngine;

public class ChatField : MonoBehaviour
{
    [SerializeField]
    private GameObject chatField;
    public float speed;

    /// <summary>
    /// Each call starts a new hide timer, so a message shown again within three seconds can be
    /// hidden by the older timer.
    /// </summary>
    public void ShowMessage()
    {
        this.chatField.SetActive(true);
        this.StartCoroutine(this.Hide(3f));
    }

    public IEnumerator Hide(float time)
    {
        yield return (object) new WaitForSeconds(time);
        if (this.chatField.activeInHierarchy)
            this.chatField.SetActive(false);
    }
}
