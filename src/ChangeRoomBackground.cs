/*
 * Applies the table felt and room logo sprites. Start turns on the toggle saved under FeltSkin and
 * sets the logo on the renderer picked by the Skin preference, while SetFelt swaps the felt sprite
 * and saves the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeRoomBackground : MonoBehaviour 
{

	public Toggle[] toggles;
	public SpriteRenderer felt;
	public Sprite[] skins;
	public SpriteRenderer[] gameType;

	private void Start()
	{
		// Both saved indexes default to 0 and must fall within the toggles and gameType arrays.
		toggles [PlayerPrefs.GetInt ("FeltSkin", 0)].isOn = true;
		this.SetLogo(Singleton<PlayerHolder>.Instance.roomInfo.roomType,Singleton<PlayerHolder>.Instance.roomInfo.gameType,gameType[PlayerPrefs.GetInt("Skin")]);

	}
	public void SetFelt (int index)
	{
		felt.sprite = skins [index];

		PlayerPrefs.SetInt ("FeltSkin", index);
	}

	public Sprite logoTexasSitNGo;
	public Sprite logoOmahaSitNGo;
	public Sprite logoTexasHoldem;
	public Sprite logoOmahaHoldem;
	
	public void SetLogo(string roomType, string gameType, SpriteRenderer logo)
	{
		// If any logo sprite is unassigned, the renderer is left unchanged.
		if (logoTexasHoldem == null || logoTexasSitNGo == null || logoOmahaHoldem == null || logoOmahaSitNGo == null)
		{
			Debug.LogError("Problem with logo texture");
			return;
		}
		
		logo.gameObject.SetActive(true);
		// Any roomType other than texas gets an Omaha logo, and MP_POKER picks the hold'em logo
		// over the sit-and-go one.
		if (roomType == "texas")
		{
			if (gameType == "MP_POKER")
			{
				logo.sprite = logoTexasHoldem;
			} else {
				logo.sprite = logoTexasSitNGo;
			}
		} else {
			if (gameType == "MP_POKER")
			{
				logo.sprite = logoOmahaHoldem;
			} else {
				logo.sprite = logoOmahaSitNGo;
			}
		}
	}
}
