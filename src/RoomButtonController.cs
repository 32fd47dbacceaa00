/*
 * Drives the lobby's room-type tabs: public, VIP, sit-and-go and spin-and-go. Start restores the
 * tab stored in ApplicationManager.currentRoom, and SendRooms switches tabs: it records the choice
 * back to ApplicationManager, turns the matching toggle on, asks RoomsViewManager to list that
 * room type and relabels the column headers. Public and VIP rooms show MIN/MAX, and the two
 * tournament types show FEE/PRIZE.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomButtonController : SingletonCustom<RoomButtonController> 
{
	/// <summary>
	/// Kept in step with the selected tab and exposed through GetCurrentRoom.
	/// </summary>
	Rooms currentRuums;
	Toggle currentRoomsButton;

	public Toggle publicRooms;
	public Toggle sitnGo;
	public Toggle vipRooms;
	public Toggle spinNGoRooms;

	public Text MinOrFeeText;
	public Text MaxOrPrizeText;
	public Button MaxOrPrizeButton;

	public Rooms GetCurrentRoom()
	{
		return currentRuums;
	}

	void Start () 
	{
		// Each case acts only when its toggle is assigned; a null toggle or an unmatched value
		// leaves currentRoomsButton null and the labels untouched.
		switch (Provider.Instance.ApplicationManager.currentRoom) 
		{
			case CurrentRoom.Public:
				if (publicRooms != null) 
				{
					publicRooms.isOn = true;
					currentRoomsButton = publicRooms;
					currentRuums = Rooms.Public;
					// Each tab passes its matching RoomsViewManager state; SendRooms uses the same
					// mapping.
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Public);
					MinOrFeeText.text = "MIN";
					MaxOrPrizeText.text = "MAX";
					MaxOrPrizeButton.interactable = true;
				}
			break;
			case CurrentRoom.Vip:
				if (vipRooms != null) 
				{
					vipRooms.isOn = true;
					currentRoomsButton = vipRooms;
					currentRuums = Rooms.Vip;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Vip);
					MinOrFeeText.text = "MIN";
					MaxOrPrizeText.text = "MAX";
					MaxOrPrizeButton.interactable = true;
				}
			break;
			case CurrentRoom.SitnGo:
				if (sitnGo != null) 
				{
					sitnGo.isOn = true;
					currentRoomsButton = sitnGo;
					currentRuums = Rooms.SitnGo;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Sitngo);
					MinOrFeeText.text = "FEE";
					MaxOrPrizeText.text = "PRIZE";
					// The MAX/PRIZE button is disabled only for sit-and-go; spin-and-go keeps it
					// interactable.
					MaxOrPrizeButton.interactable = false;
				}
			break;
			case CurrentRoom.SpinNGo:
				if (spinNGoRooms != null) 
				{
					spinNGoRooms.isOn = true;
					currentRuums = Rooms.SpinNGo;
					currentRoomsButton = spinNGoRooms;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.SpinNGo);
					MinOrFeeText.text = "FEE";
					MaxOrPrizeText.text = "PRIZE";
					MaxOrPrizeButton.interactable = true;
				}
			break;
		}
	}

	void SetButtonPosition()
	{

	}

	public void SendRooms(Rooms rooms)
	{
		// Needs Start to have set currentRoomsButton; this turns the previously selected toggle on
		// before it is replaced below, and currentRuums takes the new value even when the matching
		// toggle is null.
		currentRoomsButton.isOn = true;
		currentRuums = rooms;
		switch(rooms)
		{
		case Rooms.Public:
			// Every case clears isAllInRoom, whether or not its toggle is assigned.
			Provider.Instance.ApplicationManager.isAllInRoom = false;
				if (publicRooms != null) 
				{
					// currentRoom is written back only when the toggle exists, so a later Start
					// restores the last tab that could be shown.
					Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
					// The reference moves to the new tab, whose toggle is then set on.
					currentRoomsButton = publicRooms;
					currentRoomsButton.isOn = true;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Public);
					MinOrFeeText.text = "MIN";
					// Unlike Start, SendRooms also centres both header texts.
					MinOrFeeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeText.text = "MAX";
					MaxOrPrizeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeButton.interactable = true;
				}
			break;

		case Rooms.Vip:
			Provider.Instance.ApplicationManager.isAllInRoom = false;
				if (vipRooms != null) 
				{
					Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Vip;
					currentRoomsButton = vipRooms;
					currentRoomsButton.isOn = true;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Vip);
					MinOrFeeText.text = "MIN";
					MinOrFeeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeText.text = "MAX";
					MaxOrPrizeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeButton.interactable = true;
				}
			break;

		case Rooms.SitnGo:
			Provider.Instance.ApplicationManager.isAllInRoom = false;
				if (sitnGo != null) 
				{
					Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.SitnGo;
					currentRoomsButton = sitnGo;
					currentRoomsButton.isOn = true;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.Sitngo);
					MinOrFeeText.text = "FEE";
					MinOrFeeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeText.text = "PRIZE";
					MaxOrPrizeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeButton.interactable = false;
				}
			break;

		case Rooms.SpinNGo:
			Provider.Instance.ApplicationManager.isAllInRoom = false;
				if (spinNGoRooms != null) 
				{
					Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.SpinNGo;
					currentRoomsButton = spinNGoRooms;
					currentRoomsButton.isOn = true;
					SingletonCustom<RoomsViewManager>.Instance.InitRooms (RoomsViewManager.VievState.SpinNGo);
					MinOrFeeText.text = "FEE";
					MinOrFeeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeText.text = "PRIZE";
					MaxOrPrizeText.alignment = TextAnchor.MiddleCenter;
					MaxOrPrizeButton.interactable = true;
				}
			break;
		}
	}// ////////////////////////////////////////////////////	SendRooms
}// //////////////////////////   End Class   /////////////////////////////////////////
