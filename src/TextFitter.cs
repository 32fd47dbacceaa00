/*
 * Recomputes the horizontal layout of each listed group. A static instance set in Awake lets other
 * components call UpdateFitter, which forces canvas updates before and after laying out each
 * non-null group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class TextFitter : MonoBehaviour
{
    public List<HorizontalLayoutGroup> groups;

    /// <summary>
    /// Holds the last TextFitter to run Awake.
    /// </summary>
    public static TextFitter instance;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

        UpdateFitter();
    }

    public void UpdateFitter()
    {
        Canvas.ForceUpdateCanvases();

        for (int i = 0; i < groups.Count; i++)
        {
            if (groups[i] != null)
            {
                groups[i].enabled = false;

                groups[i].CalculateLayoutInputHorizontal();
                groups[i].SetLayoutHorizontal();

                groups[i].enabled = true;
            }
        }

        Canvas.ForceUpdateCanvases();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
