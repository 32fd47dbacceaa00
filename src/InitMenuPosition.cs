/*
 * On Awake, scales the object's x position by how far the screen's width/height ratio differs from
 * a fixed ratio. For example, a ratio of 1.5 multiplies x by about 1.1275, and narrower screens
 * shrink x.
 */
using UnityEngine;

public class InitMenuPosition : MonoBehaviour
{
    [SerializeField]
    private Position pos;

    [SerializeField]
    private enum Position
    {
        Left,
        Right
    }

    private void Awake()
    {
        float scrWidth = Screen.width;
        float scrHeigth = Screen.height;
        float ratio = scrWidth/scrHeigth;
        if (ratio != 1.3463541f)
        {
            if(pos == Position.Left)
            {
                Vector3 position = transform.position;
                position.x *= 1+(ratio-1.3463541f)*0.83f;
                transform.position = position;
            }
            else
            {
                Vector3 position = transform.position;
                position.x *= 1+(ratio-1.3463541f)*0.83f;
                transform.position = position;
            }
        }
    }
}
