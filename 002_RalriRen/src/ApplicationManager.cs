using System.Collections.Generic;
using UnityEngine;

// SKELETON: the START helper replaces this with the real ApplicationManager.
public class ApplicationManager : MonoBehaviour, IManager
{
    public ApplicationState state { get; set; }
    public CurrentRoom currentRoom { get; set; }
    public CurrentState currentState { get; set; }
    public bool isAllInRoom { get; set; }
    public bool loginAndPost { get; set; }
    public bool closePause { get; set; }
    public bool inAppLoaded { get; set; }
    public int reconnectServerId { get; private set; }
    public Dictionary<string, string> convertDataList { get; set; }

    [SerializeField] Camera sceneCamera;
    [SerializeField] Camera popupsCamera;
    public Camera SceneCamera { get { return sceneCamera; } }
    public Camera PopupsCamera { get { return popupsCamera; } }

    public void Init() { }
    public void InitPostfixes() { }
    public void SetApplicationState(ApplicationState newState) { }
    public void SetRoom() { }
    public void SetLobby(string pokerType) { }
    public void LoadStartScreen() { }
    public void PutInRoom(string roomId, decimal minBuyIn, string password, string type) { }
    public void SendLoader(bool show) { }
    public void SendSimpleLoader(bool show, string message) { }
    public void SendAllDataInitEvent() { }
    public void SendLeaderBoard(bool open) { }
    public void ReconnectToServer(int serverId, string roomId) { }
    public void Relogin() { }
    public void ReloginFacebook() { }
    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token) { }
    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e) { }
}
