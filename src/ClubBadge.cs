/*
 * Tracks the selected club badge in the static activeBage and mirrors it into CreateClub.clubPic.
 * When a badge toggles on, any other selected badge is switched off and clubPic takes this badge's
 * pic; when it toggles off, clubPic is emptied.
 */
using UnityEngine;

public class ClubBadge : MonoBehaviour {
	
	private static ClubBadge activeBage = null;
	
	[HideInInspector]
	public string pic;
	
	[HideInInspector]
	public RalriRen.CustomToggle toggle;
	
	public static void IsOn(bool enable) {
		if (activeBage != null) {
			activeBage.toggle.IsOn = false;
			Singleton<CreateClub>.Instance.clubPic = string.Empty;
			activeBage = null;
		}
	}
	
	
	void OnEnable()
	{
		toggle = GetComponent<RalriRen.CustomToggle>();
		toggle.OnToggle += toggle_OnToggle;
	}
	
	void OnDisable()
	{
		toggle.OnToggle -= toggle_OnToggle;
	}
	
	
	void toggle_OnToggle ()
	{	
		// Switches off the badge that was selected before this one.
		if (activeBage != null && activeBage != this) {
			activeBage.toggle.IsOn = false;
		}
		
		if (toggle.IsOn) {
			Singleton<CreateClub>.Instance.clubPic = pic;
			activeBage = this;
		} else {
			Singleton<CreateClub>.Instance.clubPic = string.Empty;
			// The check stops a badge that is switching off from clearing a selection that now
			// belongs to another badge.
			if (activeBage == this) {
				activeBage = null;
			}
		}
	}
	
	

}
