using UnityEngine;
using UnityEngine.UI;

public class NameButtonHandler : MonoBehaviour
{

    public Button ShareButton;
    public Text ShareButtonText;

    public Button CancelButton;
    public Text CancelButtonText;

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        // LoginType 2 hides sharing and turns cancel into continue. This is checked again each
        // time the object is enabled.
        if (PlayerPrefs.GetInt("LoginType") != 2)
        {
            CancelButtonText.text = "CANCEL";

            ShareButton.gameObject.SetActive(true);
        }
        else
        {
            CancelButtonText.text = "CONTINUE";
            ShareButton.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
