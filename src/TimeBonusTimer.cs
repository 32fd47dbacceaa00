/*
 * Shows a countdown to PlayerHolder's timeBonusDate as four single-digit texts and collects the
 * time bonus once it runs out. TimerUpdater runs as a coroutine started by another script. stoper
 * is cleared in Awake and set in OnDestroy, and setting it halts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimeBonusTimer : MonoBehaviour 
{
    public static TimeBonusTimer Instance;

    public Text lMin;
    public Text rMin;
    public Text lSec;
    public Text rSec;

    private int minutesLeft;
    private int secondsLeft;

    public bool stoper;

    void Awake()
	{
        Instance = this;
        stoper = false;
    }

    void OnDestroy()
	{
		stoper = true;
	}

    void SecondsTextUpdate()
	{

    }

    void TextUpdate()
	{

    }

    void SetTimeBonus()
    {
        // Requests the bonus only when the whole userData.bonuses.time_bonus chain exists.
        if (Singleton<DirectoryHolder>.Instance.userData != null && Singleton<DirectoryHolder>.Instance.userData.bonuses != null && Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus != null)
        {
            Provider.Instance.ConnectionManager.GetUserTimeBonus();
        }
    }

    public IEnumerator TimerUpdater()
	{
        int seconds = 0, minutes = 0;

        do
        {
            if (!stoper)
            {
                // Uses the Seconds and Minutes components of the remaining time, with negatives
                // clamped to 0: 1 h 5 min 7 s shows 05:07.
                seconds = (Singleton<PlayerHolder>.Instance.timeBonusDate - System.DateTime.Now).Seconds >= 0 ? (Singleton<PlayerHolder>.Instance.timeBonusDate - System.DateTime.Now).Seconds : 0;
                minutes = (Singleton<PlayerHolder>.Instance.timeBonusDate - System.DateTime.Now).Minutes >= 0 ? (Singleton<PlayerHolder>.Instance.timeBonusDate - System.DateTime.Now).Minutes : 0;
                ShowTimeData(seconds, minutes);
            }

            yield return new WaitForEndOfFrame();
        }
        while (Singleton<PlayerHolder>.Instance.timeBonusDate > System.DateTime.Now && !stoper);

        // Once the target time has passed, waits two seconds and then collects, unless stopped.
        yield return new WaitForSeconds(2);

        if (!stoper)
        {
            Provider.Instance.ConnectionManager.CollectBonus("time");
        }
    }
	
	private void ShowTimeData(int sec, int min)
	{
        // Pads to two characters so each digit text gets one: 7 becomes "07", giving lSec "0" and
        // rSec "7".
        string secText = sec <= 9 ? "0" + sec : sec.ToString();
        string minText = min <= 9 ? "0" + min : min.ToString();

        lSec.text = secText[0].ToString();
        rSec.text = secText[1].ToString();
        lMin.text = minText[0].ToString();
        rMin.text = minText[1].ToString();
    }

    void Update()
    {

    }
}
