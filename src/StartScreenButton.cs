/*
 * Handles start-screen button clicks by the InitButton value chosen per button: buy chips, open
 * the Texas or Omaha lobby, open the jackpot popup, mark the room type as SitnGo, or Play Now.
 * Play Now shows a loader, subscribes GetRoomRequest to the rooms reply and requests public rooms.
 * The reply handler then picks a room from DirectoryHolder's list and calls PutInRoom.
 */
using UnityEngine;

public class StartScreenButton : MonoBehaviour 
{
    /// <summary>
    /// Set per button in the Inspector; Click switches on it.
    /// </summary>
    public InitButton initButton;

    public enum InitButton
    {
        TexasHoldemTable,
        PlayNow,
        SitnGo,
        BuyChips,
        Leaderboard,
        OmahaHoldemTable,
        Jackpot
    }

    public void Click()
    {
		switch(initButton)
        {
            case InitButton.BuyChips:
				// When the store isn't ready, no popup opens here; the flag on StartScreenUserData
				// is raised and Init is started instead.
				if(Provider.Instance.InAppManager.IsInitialized())
			        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
				else
				{
					StartScreenUserData.Instance.openBeforeInitInApp = true;
					Provider.Instance.InAppManager.Init();
				}
                break;

            case InitButton.TexasHoldemTable:
                Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
                Provider.Instance.ApplicationManager.SetLobby("texas");
                break;

            case InitButton.OmahaHoldemTable:
		        Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
                Provider.Instance.ApplicationManager.SetLobby("omaha");
                break;

            case InitButton.PlayNow:
				Provider.Instance.ApplicationManager.SendSimpleLoader(true, "LOADING");
		        Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
                // Subscribing before the request is sent means a reply that arrives right away is
                // still handled.
                Provider.Instance.ConnectionManager.GetRoomsDataEvent += GetRoomRequest;
                Provider.Instance.ConnectionManager.GetPublicRoomsData();
		        break;

            case InitButton.SitnGo:
                // SitnGo only sets the room type; no lobby or request follows here.
                Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.SitnGo;
                break;

            case InitButton.Jackpot:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Jackpot);
                break;
		}
    }

    /// <summary>
    /// This unsubscribes first, so each PlayNow click handles exactly one room-list reply. When no
    /// room is joined, the loader goes.
    /// </summary>
    void GetRoomRequest(iCore.RequestStatus status)
    {
        Provider.Instance.ConnectionManager.GetRoomsDataEvent -= GetRoomRequest;
        if (status == iCore.RequestStatus.OK)
        {
            var rooms = Singleton<DirectoryHolder>.Instance.rooms.rooms;

			if (rooms.Count > 0)
			{
				// find by max bet
				var occupiedRooms = new System.Collections.Generic.List<PocketRoom>();

				for (int i = 0; i < rooms.Count; i++)
				{
					// The first pass keeps rooms that already have players, still have a seat and
					// no password. The bet check uses the player's level as a 1-based index, so
					// level 3 reads levels[2], and a maxBet of 0 accepts any small bet; with
					// maxBet 100, smallBet 50 passes and 200 fails.
					if (rooms[i].takenPlaces != 0 && rooms[i].freePlaces != 0 && !rooms[i].password)
					{
						if (rooms[i].smallBet <= Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet || Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet == 0)
						{
							occupiedRooms.Add(rooms[i]);
						}
					}
				}


				if (occupiedRooms.Count > 0)
				{
					var affordableRooms = new System.Collections.Generic.List<PocketRoom>();

					for (int i = 0; i < occupiedRooms.Count; i++)
					{
						// Balance must be strictly above minBuyIn: with minBuyIn 1000, a balance
						// of exactly 1000 is rejected.
						if (Singleton<PlayerHolder>.Instance.userInfo.balance > occupiedRooms[i].minBuyIn)
							affordableRooms.Add(occupiedRooms[i]);
					}

					occupiedRooms = null;

					if (affordableRooms.Count > 0)
					{
						// The int overload of Range excludes the upper bound, so index runs from 0
						// to Count-1.
						int index = UnityEngine.Random.Range(0, affordableRooms.Count);
						// Joins with the room's minimum buy-in as the amount.
						Provider.Instance.ApplicationManager.PutInRoom(affordableRooms[index].roomId, affordableRooms[index].minBuyIn, string.Empty, "poker");
						return;
					}
					else
					{
						// No occupied room is affordable: fall back to the first room in list
						// order with a free seat, no password and an allowed small bet, occupied
						// or not, without checking balance.
						for (int i = 0; i < rooms.Count; i++)
						{
							if (rooms[i].freePlaces != 0 && !rooms[i].password)
							{
								if (rooms[i].smallBet <= Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet || Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet == 0)
								{
									Provider.Instance.ApplicationManager.PutInRoom(rooms[i].roomId, rooms[i].minBuyIn, string.Empty, "poker");
									return;
								}
							}
						}
					}
				}
				else
				{
					// No occupied room qualified at all: the same first-match fallback over the
					// full list.
					for (int i = 0; i < rooms.Count; i++)
					{
						if (rooms[i].freePlaces != 0 && !rooms[i].password)
						{
							if (rooms[i].smallBet <= Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet || Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet == 0)
							{
								Provider.Instance.ApplicationManager.PutInRoom(rooms[i].roomId, rooms[i].minBuyIn, string.Empty, "poker");
								return;
							}
						}
					}
				}
			}
        }
        Provider.Instance.ApplicationManager.SendSimpleLoader(false, string.Empty);
    }
}
