// Stand-in for the iTween tweening asset: MoveTo puts the object at the point at once.
using UnityEngine;

public class iTween
{
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        target.transform.position = position;
    }
}
