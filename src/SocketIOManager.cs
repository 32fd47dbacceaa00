using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using UnityEngine;
using JsonFx.Json;

public class SocketIOManager : MonoBehaviour
{
    private WebSocket webSocket;
    bool blockError;


    public void InitSocketManager(string token)
    {
        if (webSocket != null)
        {
            CloseConnection();
        }
        string url = ConstantData.POCKER_PATH.Replace("http", "ws") + "/sockets?authToken=";
        webSocket = new WebSocket(new Uri(url + token));

        #region WebSocket Event Handlers

        // Called when the web socket is open, and we are ready to send and receive data
        webSocket.OnOpen += OnOpen;
        // Called when we received a text message from the server
        webSocket.OnMessage += OnMessageReceived;
        // Called when the web socket closed
        webSocket.OnClosed += OnClosed;
        // Called when an error occured on client side
        webSocket.OnError += OnError;
        #endregion

        // Start connecting to the server
        webSocket.Open();
    }

    void OnDestroy()
    {
        CloseConnection();
    }

    public void CloseConnection()
    {
        if (webSocket != null)
        {
            // Set before Close so errors raised by a deliberate close open no error popup.
            blockError = true;
            webSocket.OnOpen -= OnOpen;
            // Called when we received a text message from the server
            webSocket.OnMessage -= OnMessageReceived;
            // Called when the web socket closed
            webSocket.OnClosed -= OnClosed;
            // Called when an error occured on client side
            webSocket.OnError -= OnError;
            webSocket.Close();
            webSocket = null;
        }
        // Stopping by name works only because the coroutine is started by the same string in
        // OnOpen.
        StopCoroutine("SendFakeMessage");
    }

    void OnOpen(WebSocket ws)
    {
        Debug.Log(string.Format("-WebSocket Open!\n"));
        // Keep-alive loop, started by name so CloseConnection can stop it.
        StartCoroutine("SendFakeMessage");
        blockError = false;
        Provider.Instance.ConnectionManager.blockViewConnectionError = false;
    }

    IEnumerator SendFakeMessage()
    {
        while (true)
        {
            yield return new WaitForSeconds(60f);
            if (webSocket != null)
            {
                Debug.Log("<color=red>Send Fake Message</color>");
                // new DateTime() is the default value, so the text is always the same; only the
                // traffic matters.
                webSocket.Send(new DateTime().ToString());
            }
        }
    }
    void OnMessageReceived(WebSocket ws, string message)
    {
        Debug.Log(string.Format("-Message received: {0}\n", message));
        PlayerMessageData messageData = JsonReader.Deserialize<PlayerMessageData>(message);
        if (messageData != null)
        {
            // The first match wins, so a target containing both "player" and "room" goes to
            // PlayerMessage. A null target throws here.
            if (messageData.target.Contains("player"))
            {
                Singleton<StompMessageHandler>.Instance.PlayerMessage(message);
            }
            else if (messageData.target.Contains("lobby"))
            {
                Singleton<StompMessageHandler>.Instance.LobbyMessage(message);
            }
            else if (messageData.target.Contains("room"))
            {
                Singleton<StompMessageHandler>.Instance.RoomMessage(message);
            }
        }
    }

    void OnClosed(WebSocket ws, UInt16 code, string message)
    {
        Debug.Log(string.Format("-WebSocket closed! Code: {0} Message: {1}\n", code, message));
        // Close code 0 is treated as a server reboot.
        if (code == 0)
        {
            Provider.Instance.EventManager.SendOnServerReboot();
        }
        // The closed socket's keep-alive goes with it; the next OnOpen starts a new one.
        StopCoroutine("SendFakeMessage");
        webSocket = null;
    }

    void OnError(WebSocket ws, Exception ex)
    {
        string errorMsg = string.Empty;
        Debug.Log(string.Format("-An error occured: {0}\n", (ex != null ? ex.Message : "Unknown Error " + errorMsg)));
        // When a FakeReset exists, the popup names its server by id, with an empty name if no id
        // matches. Destroying it means the next error shows the generic popup.
        FakeReset fakeReset = (FakeReset)FindObjectOfType(typeof(FakeReset));
        if (fakeReset != null)
        {
            string serverName = string.Empty;
            List<ConfigurationData.Servers.Server> servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
            if (servers != null && servers.Count > 0)
            {
                foreach (var item in servers)
                {
                    if (item.id == fakeReset.serverId)
                    {
                        serverName = item.name;
                        break;
                    }
                }
            }

            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CantLoginToServer, WindowState.Null, "Can't Login to " + serverName);
            Destroy(fakeReset.gameObject);
        }
        else
        {
            if (!blockError)
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
            }
        }
        // Cleared without unsubscribing handlers, so the next InitSocketManager skips
        // CloseConnection for this socket; its keep-alive stops here.
        StopCoroutine("SendFakeMessage");
        webSocket = null;
    }
}
