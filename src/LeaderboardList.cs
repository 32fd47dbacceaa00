/*
 * Builds a horizontal leaderboard strip from a template frame and slides it to the other end of
 * the scroll area, either on arrow keys or on MoveLeft and MoveRight calls. Start creates
 * playerCount + 1 copies under content, forces a layout pass and puts the scroll at the left. Each
 * move runs MoveElements, which may first carry the edge child to the other end and rebuild frames
 * in sibling order, then tweens horizontalNormalizedPosition between 0 and 1. _isMoving stays true
 * for the whole slide, and Update starts no move while it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalriRen;


public class LeaderboardList : MonoBehaviour
{
    public ScrollRect mainScrollRect;
    public Transform content;
    public GameObject frame;
    public List<LeaderboardFrame> frames;
    public int playerCount;
    public float timer;
    public int smooth;

    public GameObject tabsBlock;
    public GameObject profileBlock;

    bool _isMoving;
    public IEnumerator moveRCor;
    public IEnumerator moveLCor;

    /// <summary>
    /// Only MoveElements changes the flag, because assignments through this setter are discarded.
    /// </summary>
    public bool isMoving {
        get { return _isMoving;}
        set {}
    }
    void Awake()
    {
    }

	void Start()
	{
		CtreateList();
	}

    public void CtreateList()
    {
        // Makes playerCount + 1 frames, so a playerCount of 3 gives 4 copies.
        for (int i = 0; i < playerCount + 1; i++)
        {
            GameObject item = Instantiate(frame);
            item.SetActive(true);
			item.transform.SetParent(content, false);
			frames.Add(item.GetComponent<LeaderboardFrame>());
		}
		// Sizes content right away, so the scroll position set next applies to its final width.
		LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
		ToStartPosition();
    }

	void Update()
	{
		if(!_isMoving)
		{
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				Canvas.ForceUpdateCanvases();
				MoveLeft();
			}else if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				MoveRight();
			}
		}
	}

	IEnumerator MoveElements(float timer, int smooth, int direction)
	{
		_isMoving = true;
		float elapsed = 0f;
		
		profileBlock.SetActive(true);
		tabsBlock.SetActive(true);
		
		// Reorders only when moving right while not at the left edge, or moving left while at it.
		// For example, at position 1 moving right, the first child becomes the last.
		if(((Mathf.RoundToInt(mainScrollRect.horizontalNormalizedPosition) != 0 && direction > 0)) || (Mathf.RoundToInt(mainScrollRect.horizontalNormalizedPosition) == 0 && direction < 0))
		{
			Transform movedChild = content.transform.GetChild(direction > 0 ? 0 : content.transform.childCount - 1);;
			movedChild.SetSiblingIndex(direction > 0 ? content.transform.childCount - 1 : 0);

			frames.Clear();

			for(int i = 0; i < content.childCount; i++)
			{
				frames.Add(content.transform.GetChild(i).gameObject.GetComponent<LeaderboardFrame>());
			}
		}	
		
		for(int i = 0; i < frames.Count; i++)frames[i].photo.tag = "WithoutLoading";

		while(elapsed < timer)
		{
        	mainScrollRect.horizontalNormalizedPosition = (direction > 0 ? Mathf.Lerp(0f, 1f, elapsed/timer) : Mathf.Lerp(1f, 0f, elapsed/timer));
			// Steps by timer/smooth; for example, timer 0.5 with smooth 10 gives ten waits of 0.05
			// s.
			elapsed += timer / smooth;
			
			yield return(new WaitForSeconds(timer / smooth));
		}

		// The loop ends before the lerp reaches its end value, so the position is snapped here.
		mainScrollRect.horizontalNormalizedPosition = direction > 0 ? 1 : 0;

		_isMoving = false;
		tabsBlock.SetActive(false);
		profileBlock.SetActive(false);
	}

	public void ToStartPosition()
	{
		mainScrollRect.horizontalNormalizedPosition = 0f;
	}

	public void MoveRight()
	{
		StartCoroutine(MoveElements(timer, smooth, 1));
	}

	public void MoveLeft()
	{
        StartCoroutine(MoveElements(timer, smooth, -1));
    }
	
}
