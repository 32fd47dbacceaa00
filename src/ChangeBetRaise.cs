/*
 * Nudges the bet slider by half the small bet: Up passes the negated half to SetValue, and Down
 * passes the positive half.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeBetRaise : MonoBehaviour
{
	public UpDown upDown;

	public enum UpDown
	{
		Up,
		Down
	}

	public void Click()
	{	
		switch (this.upDown)
		{
		case UpDown.Up:

			Singleton<SliderDataController>.Instance.SetValue(-Singleton<PlayerHolder>.Instance.gameInfo.smallBet/2);

			break;

		case UpDown.Down:
			Singleton<SliderDataController>.Instance.SetValue(Singleton<PlayerHolder>.Instance.gameInfo.smallBet/2);

			break;
		}

	}
}
