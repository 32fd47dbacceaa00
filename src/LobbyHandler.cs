/*
 * Reacts to a room-created payload. If the local user made the room, it is stored as the player's
 * room. For an accepted PvP invite, a join request is sent once the app reaches the lobby, and a
 * coroutine lets that wait span frames.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class LobbyHandler : Singleton<LobbyHandler>
{

    public void CreateRoomHandler(Hashtable data)
    {
        StartCoroutine(NewRoomHandler(data));
    }

    IEnumerator NewRoomHandler(Hashtable data)
    {
        // Nothing happens unless the key holds non-empty JSON that parses and whose creatorId
        // matches the local user's id; a missing Hashtable key reads as null.
        if (data["roomInfo"] != null)
        {
            string roomJson = data["roomInfo"].ToString();

            if (!string.IsNullOrEmpty(roomJson))
            {

                RoomInfo roomData = JsonConvert.DeserializeObject<RoomInfo>(roomJson);
                if (roomData != null)
                {
                    if (roomData.creatorId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.roomInfo = roomData;
                        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.PvpAccept)
                        {
                            Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Private;
                        }
                        else
                        {
                            while (Provider.Instance.ApplicationManager.state != ApplicationState.Lobby)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }

                        // Only true on the PvpAccept path, because the other branch has just set
                        // Private, so a join is sent only after the lobby wait ends.
                        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.PvpAccept)
                        {
                            Provider.Instance.ConnectionManager.GetJoinRoom(roomData.roomId, string.Empty, Singleton<PlayerHolder>.Instance.gameType);
                        }
                        Singleton<PopupViewManager>.Instance.CloseNotPopUps();
                    }
                }
            }
        }
    }


}
