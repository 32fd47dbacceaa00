/*
 * Click writes a fixed message to the Unity error log.
 */
using UnityEngine;

public class testScripts : MonoBehaviour
{
    public testScripts()
    {

    }

    public void Click()
    {
        Debug.LogError("BISDJ");
    }
}
