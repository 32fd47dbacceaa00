/*
 * Drives the server picker. Start fills the dropdown from the configured servers and preselects
 * the user's current server, and Click opens or hides a list panel that ServersList builds on
 * first open. InitSelectedServer shows a chosen server's name, and Reconnect reconnects to the
 * server named in the dropdown caption.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InitServerName : MonoBehaviour
{
    public Text currentServer;
    public ServersList serverList;
    public GameObject ContentObject;
    public GameObject ListBackGround;
    /// <summary>
    /// Set only by InitSelectedServer, to an id that matched an active configured server.
    /// </summary>
    private int selectedServerId;

    public Dropdown servers;

    // Use this for initialization
    IEnumerator Start()
    {
        // Options are added in config order, so dropdown index i is server index i; the coroutine
        // waits for the end of the frame only at the matching server, then selects it.
        for (int i = 0; i < Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count; i++)
        {
            servers.options.Add(new Dropdown.OptionData(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].name));
            if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].id == Singleton<DirectoryHolder>.Instance.user.serverId)
            {
                yield return new WaitForEndOfFrame();
                servers.value = i;
                servers.RefreshShownValue();
            }
        }
    }

    public void UpdateServerName()
    {
    }

    public void Click()
    {
        if (ListBackGround.activeSelf)
        {
            ListBackGround.SetActive(false);
        }
        else
        {
            ListBackGround.SetActive(true);
            // The list is built on first open only; isInit stays false when no servers are
            // configured, so the next open tries again.
            if (!serverList.isInit)
            {
                serverList.InitList();
            }
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentObject.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
    }

    public void ClearServerList()
    {
        for (int i = 0; i < ContentObject.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same while the
            // loop walks the indices.
            Destroy(ContentObject.transform.GetChild(i).gameObject);
        }
        ListBackGround.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentObject.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
    }

    public void InitSelectedServer(int serverId)
    {
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count > 0)
        {
            for (int i = 0; i < Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count; i++)
            {
                // Inactive servers are skipped, and if no active server has this id, the caption
                // and selectedServerId keep their old values.
                if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].active == 1)
                {
                    if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].id == serverId)
                    {
                        currentServer.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].name;
                        selectedServerId = serverId;
                        break;
                    }
                }
            }
        }
    }

    public void OnChange(int index)
    {
        Debug.LogError(index);
    }

    public void Reconnect()
    {
        StartCoroutine(_reconnect());
    }

    IEnumerator _reconnect()
    {
        yield return new WaitForEndOfFrame();
        Provider.Instance.ConnectionManager.portIndex = 0;
        // The id is looked up by name: List.Find returns the first server whose name equals the
        // caption, so repeated names resolve to the earliest entry.
        Provider.Instance.ApplicationManager.ReconnectToServer(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Find((server) => server.name == servers.captionText.text).id, string.Empty);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
