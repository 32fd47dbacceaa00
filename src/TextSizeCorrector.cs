/*
 * Makes a group of best-fit Text fields share one font size. Correct starts a coroutine that waits
 * until the end of the frame, when best-fit sizes have been computed. It then finds the smallest
 * fontSizeUsedForBestFit among the fields and fixes every field to that size. An empty list leaves
 * everything unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextSizeCorrector : MonoBehaviour
{
    [SerializeField]
    private List<Text> fields;
    public void Correct()
    {
        StartCoroutine(_correct());
    }

    public void AddText(Text text)
    {
        fields.Add(text);
    }

    public IEnumerator _correct()
    {
        yield return new WaitForEndOfFrame();

        if (fields.Count > 0)
        {
            int _minFontSize = fields[0].cachedTextGenerator.fontSizeUsedForBestFit;

            for (int i = 0; i < fields.Count; i++)
            {
                if (_minFontSize > fields[i].cachedTextGenerator.fontSizeUsedForBestFit)
                {
                    _minFontSize = fields[i].cachedTextGenerator.fontSizeUsedForBestFit;
                }
            }

            for (int i = 0; i < fields.Count; i++)
            {
                // Best fit is switched off so that the fixed fontSize takes effect.
                fields[i].resizeTextForBestFit = false;
                fields[i].fontSize = _minFontSize;
            }
        }
    }
}
