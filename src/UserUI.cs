/*
 * Holds the inspector references for one player's seat display: photo, cards, money and hand
 * labels, timer image and animation, chat field, gift anchor and particle effects. It has no
 * behaviour of its own, so other scripts must read and drive these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserUI : MonoBehaviour {
	public GameObject userPhoto;
	public GameObject photo;
	public GameObject photoBg;
	public GameObject buttonPlay;
	public GameObject moneyShape;
	public GameObject gift;
	public GameObject shape;
	public GameObject card1;
	public GameObject card2;
	public GameObject timerParticle;
	public GameObject userMenu;
	public GameObject afkState;
	public GameObject vipIcon;
	[Space(10)]
	public Text myName;
	public Text money;
	public Text shapeData;
	public Text movingText;

	[Space(10)]
	public Image timer;
	[Space(10)]
	public ChatField chatField;

	public Transform giftPlace;
	public Animation timerAnimation;
	public ParticleSystem winnerAnimator;
	public ParticleSystem startStep;
}
