using UnityEngine;
using UnityEngine.UI;

public class TextUpdater : MonoBehaviour
{
    public Text textToWatch;

    public string temp;

    // Start is called before the first frame update
    void Start()
    {
        temp = textToWatch.text;
    }

    // Update is called once per frame
    void Update()
    {
        if (temp != textToWatch.text)
        {
            textToWatch.SetLayoutDirty();
            temp = textToWatch.text;
            TextFitter.instance.UpdateFitter();
        }
    }
}
