using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that starts every listed ItemRotate when the scene starts and forwards later start or
/// stop requests to all of them. Null entries, such as destroyed objects, are skipped.
/// </summary>
public class LobbyWeelController : Singleton<LobbyWeelController>
{
    [SerializeField]
    List<ItemRotate> weels = new List<ItemRotate>();

	void Start ()
    {
        SendRotate(true);
	}

    public void SendRotate(bool rotate)
    {
        // The Count check only skips an empty list; foreach alone behaves the same.
        if (weels.Count > 0)
        {
            foreach (ItemRotate weel in weels)
            {
                if (weel != null)
                {
                    weel.SendRotate(rotate);
                }
            }
        }
    }
}
