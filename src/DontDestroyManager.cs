/*
 * Keeps a DontDestroyManager alive across scene loads, so roomId persists between scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroyManager : Singleton<DontDestroyManager>
{
    public string roomId = string.Empty;
    private void Start()
    {
        // An instance that finds another copy removes its own GameObject. A lone instance is
        // marked to survive scene loads.
        UnityEngine.Object[] objects = FindObjectsOfType(typeof(DontDestroyManager));
        if (objects.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
