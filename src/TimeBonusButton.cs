/*
 * Asks the server to collect the time bonus only when the stored bonus is marked ready.
 */
using UnityEngine;
using iCore;

public class TimeBonusButton : MonoBehaviour
{
    public void Click()
    {
        if(Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus.ready)
		{
            Provider.Instance.ConnectionManager.CollectBonus("time");
		}
    }
}
