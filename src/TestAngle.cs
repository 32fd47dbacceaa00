/*
 * Every frame, logs the signed angle between the object's position and the mouse's world point,
 * both taken as 2D vectors from the origin.
 */
using UnityEngine;

public class TestAngle : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        Debug.LogError(AngleBetweenVector2(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)));

    }

    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 perpendicular = new Vector2(-vec1.y, vec1.x);
        // The sign comes from the dot product with vec1 turned 90 degrees counterclockwise. For
        // example, vec1 (1,0) and vec2 (0,1) give a perpendicular of (0,1), a dot product of 1,
        // and a result of +90.
        float sign =Vector2.Dot(perpendicular, vec2) < 0 ? -1.0f : 1.0f;

        return Vector2.Angle(vec1, vec2) * sign;
    }
}
