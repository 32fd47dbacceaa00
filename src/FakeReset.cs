using UnityEngine;

/// <summary>
/// Holds a server id and a room id on an object that DontDestroyOnLoad keeps alive across scene
/// loads.
/// </summary>
public class FakeReset : MonoBehaviour
{
    public int serverId;
    public string roomId = string.Empty;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
