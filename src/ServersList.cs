/*
 * Builds the picker's server rows by cloning the serverField template once per active configured
 * server into ContentField. The user's current server starts toggled on and red, and in lobby mode
 * cannot be toggled; the others start gray. isInit tells InitServerName whether the list has been
 * built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServersList : MonoBehaviour
{
    public ServerField serverField;
    public Transform ContentField;
    public bool isInit;
    public RectTransform mainPanel;
    public bool isLobby = true;


    /// <summary>
    /// Rows created by the last InitList call; SetDefeaultColor recolors only these.
    /// </summary>
    private List<ServerField> serverRows = new List<ServerField>();

    public void SetDefeaultColor()
    {
        for (int i = 0; i < serverRows.Count; i++)
        {
            serverRows[i].serverName.color = Color.gray;
        }
    }

	/// <summary>
	/// Calling this again clears serverRows but does not destroy rows already under ContentField, so
	/// rows can double unless the list was cleared first.
	/// </summary>
	public void InitList()
    {
        // With no configured servers nothing is built and isInit stays false.
        serverRows.Clear();
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count > 0)
        {
            // The template is shown only while cloning and is hidden again at the end of the
            // method.
            serverField.transform.gameObject.SetActive(true);
            int j = 0;
            for (int i = 0; i < Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count; i++)
            {
                if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].active == 1)
                {
                    j++;
                    ServerField serverRow = Instantiate(serverField.transform.gameObject).GetComponent<ServerField>();
                    serverRows.Add(serverRow);
                    serverRow.serverId = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].id;
                    serverRow.serverName.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].name;
                    if (serverRow.serverId == Singleton<DirectoryHolder>.Instance.user.serverId)
                    {
                        serverRow.controlToggle.isOn = true;
                        serverRow.serverName.color = new Color(0.74f, 0, 0);
                        if (isLobby && serverRow.controlToggle != null)
                        {
                            serverRow.controlToggle.interactable = false;
                        }
                    }
                    else
                    {
                        serverRow.serverName.color = Color.gray;
                        serverRow.controlToggle.isOn = false;
                    }
                    serverRow.gameObject.SetActive(true);
                    // Assigning parent directly keeps the clone's world position instead of
                    // resetting it under ContentField.
                    serverRow.transform.parent = ContentField;
                    // i indexes the full server list, so the last row's splitter is hidden only
                    // when the final configured server is itself active.
                    if (i == Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count - 1)
                    {
                        serverRow.spliter.SetActive(false);
                    }
                    Canvas.ForceUpdateCanvases();
                }
            }
            // Forces the content and the main panel to resize to the new rows in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(ContentField.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(mainPanel);
            Canvas.ForceUpdateCanvases();
            serverField.transform.gameObject.SetActive(false);
            isInit = true;
        }
    }
}
