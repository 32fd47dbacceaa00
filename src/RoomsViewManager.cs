/*
 * Lists poker tables fetched from the server as rows in a scroll view, sorted by one chosen column
 * at a time. InitRooms asks the connection manager for a tab's room data and subscribes
 * GetRoomRequest, which unsubscribes itself once it is called. On success, SetFilter destroys the
 * old rows and walks the shared room directory. For each room that passes the visibility and tab
 * checks, it clones the roomController template into an open or closed list. Both lists are then
 * ordered by the active filter and laid out open-first with alternating backgrounds. The filter
 * fields, the two row lists and the template are shared state across all of these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using iCore;

public class RoomsViewManager : SingletonCustom<RoomsViewManager>
{
    /// <summary>
    /// Sort-direction fields; SetStateTodafault clears all four before any button sets one, so
    /// normally at most one is non-None when SetFilter reads them.
    /// </summary>
    private BetsFilter betsFilter;
    private PlayerFilter playerFilter;
    private NameFilter nameFilter;
    private BuyInFilter buyInFilter;
    
    [HideInInspector]
    public Speed speed;

    [HideInInspector]
    public bool emptyView = true;
    [HideInInspector]
    public bool fullView = true;

    public ScrollRect manualScrollableArea;
    public VievState currentState = VievState.None;
    /// <summary>
    /// Template row: it is filled with a room's data and cloned once per room, then kept inactive
    /// between rebuilds.
    /// </summary>
    public RoomDataController roomController;
    public InitSelectedSpeed speedbuttonController;
    public Text mainTabText;

    /// <summary>
    /// Column header buttons; when a column is chosen, the other headers are returned to their
    /// default look.
    /// </summary>
    [SerializeField] private TriplyButton nameFilterButton;
    [SerializeField] private TriplyButton betFilterButton;
    [SerializeField] private TriplyButton playerFilterButton;
    [SerializeField] private TriplyButton buyInMinFilterButton;
    [SerializeField] private TriplyButton buyInMaxFilterButton;

    public Canvas UIObject;
    
    /// <summary>
    /// Instantiated rows owned by this manager, split by whether the player's level allows joining;
    /// every rebuild destroys and empties both.
    /// </summary>
    private List<GameObject> openRoomList = new List<GameObject>();
    private List<GameObject> closedRoomList = new List<GameObject>();

    #region UnityMethods
    private void Start()
    {
        speed = Speed.Fast;

        // Only logged here; SetFilter also checks for null and does nothing without a template.
        if (roomController == null)
        {
            Debug.Log("[RoomVievManager][Start] roomController is not assigned!");
        }

        // Points the canvas at the application's scene camera so the UI renders with it.
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }
    #endregion

    /// <summary>
    /// Resets the vertical scroll position of the room list; does nothing when no scroll area is
    /// assigned.
    /// </summary>
    public void ScrollTodefault()
    {
        if(manualScrollableArea != null)
        {
            manualScrollableArea.verticalNormalizedPosition = 10;
        }
    }

    #region InitRooms
    /// <summary>
    /// Starts a load for the given tab: a room-data request for that tab, then a room-info request
    /// that is sent for every state.
    /// </summary>
    public void InitRooms(VievState state)
    {
        if(mainTabText != null)
        {
            // Tab title from the player's poker type, e.g. "holdem" becomes "HOLDEM TABLES".
            mainTabText.text = Singleton<PlayerHolder>.Instance.pokerType.ToUpper() + " TABLES";
        }

        currentState = state;

        switch (state)
        {
            // Each case subscribes the one-shot handler before sending the request, so the reply
            // is not missed; AllIn reuses the public request and SpinNGo reuses the sit-and-go
            // request.
            case VievState.Public:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetPublicRoomsData();
                break;
            case VievState.AllIn:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetPublicRoomsData();
                break;
            case VievState.Private:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetPrivateRoomsData();
                break;
            case VievState.Vip:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetVipRoomsData();
                break;
            case VievState.Sitngo:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetSintgoRoomsData();
                break;
            case VievState.SpinNGo:
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetSintgoRoomsData();
                // None and Highroller have no case, so for them no room-data handler is attached
                // and only GetRoomInfo is sent.
                break;
        }

        Provider.Instance.ConnectionManager.GetRoomInfo();
    }

    /// <summary>
    /// Reloads the current tab by passing the stored state back into InitRooms, which sets
    /// currentState again.
    /// </summary>
    public void RefrashRoom()
    {
        VievState oldState = currentState;
        currentState = VievState.None;
        InitRooms(oldState);
    }

    /// <summary>
    /// Handles one room-data reply. Removing itself first keeps repeated InitRooms calls from
    /// stacking handlers, and every call unsubscribes whatever the status. A non-OK status changes
    /// nothing else.
    /// </summary>
    private void GetRoomRequest(RequestStatus status)
    {
        Provider.Instance.ConnectionManager.GetRoomsDataEvent -= GetRoomRequest;

        if (status == RequestStatus.OK)
        {
            var rooms = Singleton<DirectoryHolder>.Instance.rooms.rooms;

            // Non-empty data is rebuilt through SetDefaultFilter; an empty directory only clears
            // the rows left from the previous load.
            if (rooms.Count > 0)
            {
                SetDefaultFilter();
            }
            else
            {
                // clear open room list
                if (openRoomList.Count > 0)
                {
                    foreach (var room in openRoomList)
                    {
                        Destroy(room);
                    }
                    openRoomList.Clear();
                }

                // clear closed room list
                if (closedRoomList.Count > 0)
                {
                    foreach (var room in closedRoomList)
                    {
                        Destroy(room);
                    }
                    closedRoomList.Clear();
                }

            }

            // These run after both branches, so even an empty result signals initialisation,
            // scrolls and schedules the first sort.
            Provider.Instance.ApplicationManager.SendAllDataInitEvent();

            ScrollTodefault();

            // The coroutine applies the initial players-descending order one frame later.
            StartCoroutine(FirstSort());
        }

    }

    /// <summary>
    /// Waiting for the end of the frame lets the rows built above exist before SortByPlayerDown
    /// destroys and rebuilds them in sorted order.
    /// </summary>
    private IEnumerator FirstSort()
    {
        yield return new WaitForEndOfFrame(); 

        SortByPlayerDown();
    }
    #endregion

    #region RoomSortMethods

    #region SetState
    /// <summary>
    /// Clears every filter without touching the header buttons (null is passed) and rebuilds; with
    /// no filter set, SetFilter orders rows by name ascending.
    /// </summary>
    public void SetDefaultFilter()
    {
        SetStateTodafault();
        SetFilter();
    }
    /// <summary>
    /// Resets all sort fields. When a button is given, every other header button is reset to
    /// default and the given one keeps its state; with null, no header button is reset.
    /// </summary>
    private void SetStateTodafault(TriplyButton button = null)
    {
        betsFilter = BetsFilter.None;
        buyInFilter = BuyInFilter.None;
        nameFilter = NameFilter.None;
        playerFilter = PlayerFilter.None;

        if (button != null && button != nameFilterButton)
        {
            nameFilterButton.ToDefault();
        }

        if (button != null && button != betFilterButton)
        {
            betFilterButton.ToDefault();
        }
        if (button != null && button != playerFilterButton)
        {
            playerFilterButton.ToDefault();
        }
        if (button != null && button != buyInMaxFilterButton)
        {
            buyInMaxFilterButton.ToDefault();
        }
        if (button != null && button != buyInMinFilterButton)
        {
            buyInMinFilterButton.ToDefault();
        }

        // Every CheckEmptyRoom component found in the scene is reset too, whatever button was
        // passed.
        var filterButtons = FindObjectsOfType(typeof(CheckEmptyRoom)) as CheckEmptyRoom[];

        if (filterButtons != null)
        {
            foreach (CheckEmptyRoom filterButton in filterButtons)
            {
                filterButton.ToDefault();
            }
        }

        speed = Speed.Fast;
    }
  
    #endregion

    #region TriplyButtonsEvents

    /// <summary>
    /// Each header handler follows the same order: reset the other columns, set its own direction,
    /// then rebuild. Setting the field before the reset would lose it, because the reset clears all
    /// fields.
    /// </summary>
    public void SortBuyNameUp()
    {
        SetStateTodafault(nameFilterButton);
        nameFilter = NameFilter.Up;
        SetFilter();
    }

    public void SortBuyNameDown()
    {
        SetStateTodafault(nameFilterButton);
        nameFilter = NameFilter.Down;
        SetFilter();
    }

    public void SortBuyBetsUp()
    {
        SetStateTodafault(betFilterButton);
        betsFilter = BetsFilter.Up;
        SetFilter();
    }

    public void SortBuyBetsDown()
    {
        SetStateTodafault(betFilterButton);
        betsFilter = BetsFilter.Down;
        SetFilter();
    }

    public void SortByPlayerUp()
    {
        SetStateTodafault(playerFilterButton);
        playerFilter = PlayerFilter.Up;
        SetFilter();
    }

    public void SortByPlayerDown()
    {
        SetStateTodafault(playerFilterButton);
        playerFilter = PlayerFilter.Down;
        SetFilter();
    }

    /// <summary>
    /// The Min/Max argument picks which buy-in column and header button are used, e.g. Min selects
    /// MinUp and resets every header except the min buy-in one.
    /// </summary>
    public void SortBuyinUp(InitBuyIn value)
    {
        if (value == InitBuyIn.Min)
        {
            SetStateTodafault(buyInMinFilterButton);
            buyInFilter = BuyInFilter.MinUp;
        }
        else
        {
            SetStateTodafault(buyInMaxFilterButton);
            buyInFilter = BuyInFilter.MaxUp;
        }
        SetFilter();
    }

    public void SortBuyInDown(InitBuyIn value)
    {
        if (value == InitBuyIn.Min)
        {
            SetStateTodafault(buyInMinFilterButton);
            buyInFilter = BuyInFilter.MinDown;
        }
        else
        {
            SetStateTodafault(buyInMaxFilterButton);
            buyInFilter = BuyInFilter.MaxDown;
        }
        SetFilter();
    }
    #endregion

    /// <summary>
    /// Rebuilds the whole list from the room directory: it destroys the old rows, clones the
    /// template for each visible room, orders the open and closed rows, then sets sibling order and
    /// stripes.
    /// </summary>
    public void SetFilter()
    {
        if (roomController != null)
        {
            // The template is made active while it is cloned so each Instantiate copy starts
            // active; it is deactivated again at the end.
            roomController.transform.gameObject.SetActive(true);

            // clear open room list
            if(openRoomList.Count > 0)
            {
                foreach(var room in openRoomList)
                {
                    Destroy(room);
                }
                openRoomList.Clear();
            }

            // clear closed room list
            if (closedRoomList.Count > 0)
            {
                foreach (var room in closedRoomList)
                {
                    Destroy(room);
                }
                closedRoomList.Clear();
            }

            List<PocketRoom> rooms = Singleton<DirectoryHolder>.Instance.rooms.rooms;

            for (int i = 0; i < rooms.Count; i++)
            {
                // AddRoom applies the empty/full visibility options first; the tab then decides by
                // the room's flags or name which rooms are added.
                if (AddRoom(rooms[i]))
                {
                    //Show SNGroom only on SNGroom tab and SPinGo on SPin and Go
                    if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.Both)
                    {
                        AddToList(rooms[i]);
                    }
                    else if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo)
                    {
                        // The SitnGo tab keeps only rooms flagged "sng:static" and the SpinNGo tab
                        // only "sng:random".
                        if (rooms[i].flags == "sng:static")
                        {
                            AddToList(rooms[i]);
                        }
                    }
                    else if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SpinNGo)
                    {
                        if (rooms[i].flags == "sng:random")
                        {
                            AddToList(rooms[i]);
                        }
                    }
                    else if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.Vip)
                    {
                        // On the Vip tab, the all-in setting selects rooms whose name contains
                        // "allin", and otherwise only rooms whose name does not.
                        if (Provider.Instance.ApplicationManager.isAllInRoom)
                        {
                            if (rooms[i].roomName.Contains("allin"))
                            {
                                AddToList(rooms[i]);
                            }
                        }
                        else
                        {
                            if (!rooms[i].roomName.Contains("allin"))
                            {
                                AddToList(rooms[i]);
                            }
                        }
                    }
                    else
                    {
                        AddToList(rooms[i]);
                    }
                }
            }

            List<GameObject> sortedOpenRooms = null;
            List<GameObject> sortedClosedRooms = null;



            // With no filter set, rows go by name ascending. Otherwise the first matching branch
            // in the order bets, buy-in, name, players wins. This matters after SortToBets, which
            // leaves a name or player filter in place.
            if (betsFilter == BetsFilter.None && buyInFilter == BuyInFilter.None && nameFilter == NameFilter.None && playerFilter == PlayerFilter.None)
            {
                Debug.Log("Sort:1");

                sortedOpenRooms = openRoomList.OrderBy(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
                sortedClosedRooms = closedRoomList.OrderBy(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
            }
            else
            {
                if(betsFilter  == BetsFilter.Up)
                {
                    Debug.Log("Sort:2");
                    // Bet and buy-in values are parsed from each row's display strings with
                    // decimal.Parse, so those strings must hold numbers.
                    sortedOpenRooms = openRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().minBetsStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().minBetsStr)).ToList();
                }
                else if (betsFilter == BetsFilter.Down)
                {
                    Debug.Log("Sort:3");
                    sortedOpenRooms = openRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().minBetsStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().minBetsStr)).ToList();
                }
                else if (buyInFilter == BuyInFilter.MinUp)
                {
                    Debug.Log("Sort:4");

                    sortedOpenRooms = openRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().minBuyInStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().minBuyInStr)).ToList();
                }
                else if (buyInFilter == BuyInFilter.MinDown)
                {
                    Debug.Log("Sort:5");

                    sortedOpenRooms = openRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().minBuyInStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().minBuyInStr)).ToList();
                }
                else if (buyInFilter == BuyInFilter.MaxUp)
                {
                    Debug.Log("Sort:6");

                    sortedOpenRooms = openRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().maxBuyInStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderBy(o => decimal.Parse(o.GetComponent<RoomDataController>().maxBuyInStr)).ToList();
                }
                else if (buyInFilter == BuyInFilter.MaxDown)
                {
                    Debug.Log("Sort:7");

                    sortedOpenRooms = openRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().maxBuyInStr)).ToList();
                    sortedClosedRooms = closedRoomList.OrderByDescending(o => decimal.Parse(o.GetComponent<RoomDataController>().maxBuyInStr)).ToList();
                }
                else if (nameFilter == NameFilter.Up)
                {
                    Debug.Log("Sort:8");

                    sortedOpenRooms = openRoomList.OrderBy(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
                    sortedClosedRooms = closedRoomList.OrderBy(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
                }
                else if (nameFilter == NameFilter.Down)
                {
                    Debug.Log("Sort:9");

                    sortedOpenRooms = openRoomList.OrderByDescending(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
                    sortedClosedRooms = closedRoomList.OrderByDescending(o => o.GetComponent<RoomDataController>().roomName.text).ToList();
                }
                else if (playerFilter == PlayerFilter.Up)
                {
                    Debug.Log("Sort:10");

                    // Ties on current players are broken by maximum players, in the same direction
                    // as the main order.
                    sortedOpenRooms = openRoomList.OrderBy(o => o.GetComponent<RoomDataController>().currentPlayersStr).ThenBy(o => o.GetComponent<RoomDataController>().maxPlayersStr).ToList();
                    sortedClosedRooms = closedRoomList.OrderBy(o => o.GetComponent<RoomDataController>().currentPlayersStr).ThenBy(o => o.GetComponent<RoomDataController>().maxPlayersStr).ToList();
                }
                else if (playerFilter == PlayerFilter.Down)
                {
                    Debug.Log("Sort:11");

                    sortedOpenRooms = openRoomList.OrderByDescending(o => o.GetComponent<RoomDataController>().currentPlayersStr).
                        ThenByDescending(o => o.GetComponent<RoomDataController>().maxPlayersStr).ToList();
                    sortedClosedRooms = closedRoomList.OrderByDescending(o => o.GetComponent<RoomDataController>().currentPlayersStr).
                        ThenByDescending(o => o.GetComponent<RoomDataController>().maxPlayersStr).ToList();
                }
            }

            // Open rows take sibling indices 0..n-1 and closed rows follow, e.g. 3 open and 2
            // closed give the closed rows indices 3 and 4, so locked tables appear after joinable
            // ones.
            if (sortedOpenRooms.Count > 0)
            {
                for (int j = 0; j < sortedOpenRooms.Count; j++)
                {
                    sortedOpenRooms[j].transform.SetSiblingIndex(j);
                }
            }

            if (sortedClosedRooms.Count > 0)
            {
                for (int j = 0; j < sortedClosedRooms.Count; j++)
                {
                    sortedClosedRooms[j].transform.SetSiblingIndex(sortedOpenRooms.Count + j);
                }
            }

            // Rows are gathered in display order, open then closed, so the background striping
            // continues across the boundary between the two groups.
            List<RoomDataController> sortedRows = new List<RoomDataController>();

            if(sortedOpenRooms.Count > 0)
            {
                foreach (GameObject g in sortedOpenRooms)
                {
                    if (g.GetComponent<RoomDataController>() != null)
                    {
                        sortedRows.Add(g.GetComponent<RoomDataController>());
                    }
                }
            }

            if (sortedClosedRooms.Count > 0)
            {
                foreach (GameObject g in sortedClosedRooms)
                {
                    if (g.GetComponent<RoomDataController>() != null)
                    {
                        sortedRows.Add(g.GetComponent<RoomDataController>());
                    }
                }
            }

            if (sortedRows.Count > 0)
            {
                for (int j = 0; j < sortedRows.Count; j++)
                {
                    // Odd positions get the alternate background: rows 0..4 receive false, true,
                    // false, true, false.
                    if (j % 2 != 0)
                    {
                        sortedRows[j].InitBg(true);
                    }
                    else
                    {
                        sortedRows[j].InitBg(false);
                    }
                }
            }

            roomController.transform.gameObject.SetActive(false);

            ScrollTodefault();
        }
    }

    /// <summary>
    /// Turns one room into a row by filling the shared template, cloning it, and filing the clone
    /// as open or closed.
    /// </summary>
    private void AddToList(PocketRoom room)
    {
        RoomLobbyData loaderData = new RoomLobbyData();

        loaderData.roomId = room.roomId;
        // The display name is the text before the first '|', e.g. "Table A|x" gives "Table A".
        loaderData.name = room.roomName.Split('|')[0];
        // Bets shown as half the small bet up to the small bet, e.g. smallBet 2 gives 1 and 2.
        loaderData.minBets = 0.5m * room.smallBet;
        loaderData.maxBets = room.smallBet;

        // On the SitnGo tab the buy-in values are not copied into the row data.
        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
        {
            loaderData.minBuyIn = room.minBuyIn;
            loaderData.maxBuyIn = room.maxBuyIn;
        }

        loaderData.currentPlayers = room.takenPlaces;
        loaderData.maxPlayers = room.maxPlaces;
        loaderData.password = room.password;
        loaderData.payment = room.payment;
        loaderData.prizes = room.prizes;

        roomController.Init(loaderData);

        roomController.loader.roomId = room.roomId;
        roomController.loader.password = room.password;
        // The loader type is "sitngo" only on the Sitngo state; SpinNGo and all other states get
        // "poker".
        roomController.loader.type = (currentState == VievState.Sitngo) ? "sitngo" : "poker";

        // The player's level maps to a zero-based index into the level table, clamped at 0: level
        // 1 and level 0 both read entry 0.
        var lvl = Singleton<PlayerHolder>.Instance.userInfo.level - 1;
        if (lvl < 0)
        {
            lvl = 0;
        }

        // Lock shown when the small bet exceeds the level's maxBet, e.g. maxBet 10 locks smallBet
        // 20 but not 10. It is set on the template before cloning so that the copy carries it.
        if (room.smallBet > Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[lvl].maxBet
            && Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[lvl].maxBet != 0)
        {
            roomController.lockImage.SetActive(true);
        }
           
        GameObject roomRow = Instantiate(roomController.transform.gameObject);
        // Turned off straight after cloning so the next room starts from an unlocked template.
        roomController.lockImage.SetActive(false);

        // Open and closed rooms are kept in separate lists so locked tables can be sorted on their
        // own and placed after the joinable ones. A maxBet of 0 locks none.
        if (room.smallBet <= Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[lvl].maxBet
            || Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[lvl].maxBet == 0)
        {
            openRoomList.Add(roomRow);
        }
        else
        {
            closedRoomList.Add(roomRow);
        }
        // Passing false keeps the clone's local layout values rather than its world position when
        // it is placed under the scroll content.
        roomRow.transform.SetParent(manualScrollableArea.content.transform, false);
    }

    /// <summary>
    /// Returns whether a room passes the visibility options: with both on, a 6-seat room is shown
    /// at 3 taken but hidden at 0 or 6 taken.
    /// </summary>
    private bool AddRoom(PocketRoom room)
    {
        bool show = true;
        if (emptyView && room.takenPlaces == 0)
        {
            show = false;
        }
        if (fullView && ((room.maxPlaces - room.takenPlaces) == 0))
        {
            show = false;
        }

        return show;
    }

    /// <summary>
    /// Sets only the bet direction and clears buy-in, then rebuilds; the header buttons and the
    /// name and player filters are left as they are.
    /// </summary>
    public void SortToBets(bool up)
    {
        buyInFilter = BuyInFilter.None;
        if (up)
        {
            betsFilter = BetsFilter.Up;
        }
        else
        {
            betsFilter = BetsFilter.Down;
        }
        SetFilter();
    }

    /// <summary>
    /// Rebuilds only when a bet or buy-in filter is active, clearing both. With no other filter
    /// set, the result is the default name-ascending order; otherwise a leftover name or player
    /// filter applies.
    /// </summary>
    public void SortBuyName()
    {
        if (betsFilter != BetsFilter.None || buyInFilter != BuyInFilter.None)
        {
            betsFilter = BetsFilter.None;
            buyInFilter = BuyInFilter.None;
            SetFilter();
        }
    }
    #endregion

    #region public enums
    /// <summary>
    /// Tab the list was loaded for; InitRooms stores it and AddToList reads it for the loader type.
    /// </summary>
    public enum VievState
    {
        None,
        Public,
        Private,
        Vip,
        Sitngo,
        AllIn,
        Highroller,
        SpinNGo
    }

    public enum BetsFilter
    {
        None,
        Up,
        Down
    }

    public enum PlayerFilter
    {
        None,
        Up,
        Down
    }

    public enum NameFilter
    {
        None,
        Up,
        Down
    }

    /// <summary>
    /// Min and Max name which buy-in column is sorted; Up is ascending and Down is descending.
    /// </summary>
    public enum BuyInFilter
    {
        None,
        MinUp,
        MinDown,
        MaxUp,
        MaxDown
    }
    #endregion
}
