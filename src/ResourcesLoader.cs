/*
 * Loads window prefabs from Resources by a path of skin name, folder and window type, then
 * instantiates them and names each clone after its type; the skin is set in Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class ResourcesLoader : MonoBehaviour
{
    [HideInInspector]
    public GameSkinType skin;
    string root = "/Prefabs/Root/";
    string popUp = "/Prefabs/PopUp/";

    void Awake()
    {
        skin = GameSkinType.CasinoGlobal;
    }

    public GameObject GetRoot(WindowType type)
    {
        // With the skin from Awake the path reads CasinoGlobal/Prefabs/Root/ followed by the type
        // name, relative to a Resources folder.
        GameObject rootWindow = Load(skin + root + type);
        GameObject instanceWindow = Instantiate(rootWindow);
        if (instanceWindow != null)
        {
            // Drops the "(Clone)" suffix Instantiate adds, leaving just the type name.
            instanceWindow.name = type.ToString();
        }
        return instanceWindow;
    }

    public GameObject GetPopUp(WindowType type)
    {
        GameObject popUpWindow = Load(skin + popUp + type);
        Debug.LogError(skin + popUp + type);
        GameObject instanceWindow = Instantiate(popUpWindow);
        if (instanceWindow != null)
        {
            instanceWindow.name = type.ToString();
        }
        return instanceWindow;
    }
    GameObject Load(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    /// <summary>
    /// Waits a frame, polls at each frame end, and calls back only when an asset loaded; a
    /// non-GameObject asset arrives as null.
    /// </summary>
    IEnumerator LoadAsync(string path, Action<GameObject> callback)
    {
        yield return null;
        ResourceRequest request = Resources.LoadAsync(path);
        while (!request.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (request.asset != null)
            callback(request.asset as GameObject);
    }

}
