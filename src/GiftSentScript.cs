/*
 * Loads the photo named by the first message string into recievingPlayerPhoto through
 * DataLoadManager.LoadPhoto, and the Loaded callback sets _isLoaded. InitMessage stores the
 * messages and starts the load, and OnEnable starts it again while no load has completed.
 */
using UnityEngine;

public class GiftSentScript : MonoBehaviour, IPopUpMsg
{
    public string senderId;

    public bool _isLoaded = false;

    private string[] _msg;

    public GameObject recievingPlayerPhoto; 

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Loaded()
    {
        _isLoaded = true;
    }

    private void OnEnable()
    {
        if (!_isLoaded && _msg != null && recievingPlayerPhoto != null)
        {
            StartCoroutine(DataLoadManager.Instance.LoadPhoto(_msg[0], recievingPlayerPhoto, Loaded));
        }
    }

    public void InitMessage(WindowState state, params string[] msg)
    {
        Debug.Log("INIT MESSAGE ON GIFT POPUP WAS CALLED");
        _msg = msg;
        // msg[0] is read before any check, so InitMessage needs at least one message.
        Debug.Log("THIS IS PHOTO URL IN msg " + msg[0] + " LOADING IT INTO FRAME");

        if (!_isLoaded && _msg != null)
        {
            Debug.Log("LOADING IMAGE");
            if (recievingPlayerPhoto != null)
            {
                StartCoroutine(DataLoadManager.Instance.LoadPhoto(_msg[0], recievingPlayerPhoto, Loaded));
            }
           
        }
    }
}
