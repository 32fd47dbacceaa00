/*
 * Turns a one-finger touch that begins on this object's collider into a horizontal swipe callback
 * or a tap. At touch start, HitMyCollider must find this collider as the nearest hit before the
 * start point is recorded. At touch end, the drag vector decides between OnSwipeLeft,
 * OnSwipeRight, nothing, or Click. Click passes the tap to the first ICustomButton under the
 * pointer, as seen by the popups camera.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BoxCollider))]
public class SwipeController : MonoBehaviour
{
	public float minFingerMove;
	Vector2 startPosition;
	Vector2 endPosition;
	Vector2 direction;
	/// <summary>
	/// Holds the squared drag length, so minFingerMove is in squared pixels: 2500 means a 50-pixel
	/// drag.
	/// </summary>
	float moveLenght;
	int mask;
	Collider m_collider;
	bool startHit;

	public Action OnSwipeLeft;
	public Action OnSwipeRight;

	void Start()
	{
		mask = LayerMask.GetMask("CustomButton");
		m_collider = GetComponent<Collider>();
	}

	void Update()
	{
		if (Input.touchCount == 1)
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				if (HitMyCollider())
				{
					startPosition = Input.touches[0].position;
					startHit = true;
					Down();
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Ended)
			{
				if (startHit)
				{
					endPosition = Input.touches[0].position;
					direction = endPosition - startPosition;
					moveLenght = direction.sqrMagnitude;

					direction.Normalize();

					// A drag of (60, 10) is 3700 squared, with x about 0.99, so a minFingerMove of
					// 2500 gives OnSwipeLeft. Mostly vertical drags fire nothing.
					if (moveLenght > minFingerMove)
					{
						if (direction.x >= 0.9f)
						{
							if (OnSwipeLeft != null)
							{
								OnSwipeLeft();
							}
						}
						else if (direction.x <= -0.9f)
						{
							if (OnSwipeRight != null)
							{
								OnSwipeRight();
							}
						}
					}
					else
					{
						Click();
					}

					startHit = false;
					Up();
				}
			}
		}
	}

    Ray ray;
    RaycastHit hit;
    RaycastHit[] hits;
    void Click()
    {
        ray = Provider.Instance.ApplicationManager.PopupsCamera.ScreenPointToRay(Input.mousePosition);
        hits = Physics.RaycastAll(ray);
        foreach (RaycastHit h in hits)
        {
            var button = h.transform.gameObject.GetComponent(typeof(ICustomButton)) as ICustomButton;
            if (button != null)
            {
                button.Click();
                break;
            }
        }
    }

	void Up()
	{

	}

	void Down()
	{
        ray = Provider.Instance.ApplicationManager.PopupsCamera.ScreenPointToRay(Input.mousePosition);
        hits = Physics.RaycastAll(ray);
	}

	private bool HitMyCollider()
	{
		bool hitMine = false;
        ray = Provider.Instance.ApplicationManager.PopupsCamera.ScreenPointToRay(Input.mousePosition);
        ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
        if (Physics.Raycast(ray, out hit))
        {
			// Only the nearest hit counts, so a collider in front blocks the touch.
			if (hit.collider == m_collider)
				hitMine = true;
        }

		return hitMine;
	}
}
