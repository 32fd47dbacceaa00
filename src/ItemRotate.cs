/*
 * Spins its object around the local z axis at _speedRotate degrees per second. By default it turns
 * from Update while _rotate is set. With isNewStreem set, it turns from a coroutine that runs once
 * per frame at end of frame. OnEnable can reset the angle first.
 */
using UnityEngine;
using System.Collections;

public class ItemRotate : MonoBehaviour
{
    [SerializeField]
    bool _rotate;

    [SerializeField]
    bool isNewStreem;

    [SerializeField]
    float _speedRotate = 10;

    [SerializeField]
    bool resetInActive;

    void Rotate ()
    {
        Vector3 rot = transform.localEulerAngles;
        // Subtracting turns clockwise. At the default 10 and a frame of 0.02 s, each step turns
        // 0.2 degrees.
        rot.z -= _speedRotate * Time.deltaTime;
        transform.localEulerAngles = rot;
    }

    void OnEnable ()
    {
        if(resetInActive)
        {
            // This resets world angles, not local ones, so the result depends on the parent's
            // rotation.
            transform.eulerAngles = Vector3.zero;
        }
        // Disabling the object stops the coroutine, so each enable starts it again.
        if (isNewStreem)
        {
            StartCoroutine("RotateInStreem");
        }
    }

    public void SendRotate (bool rotate)
    {
        _rotate = rotate;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        // The two modes exclude each other, so a frame never applies two steps. With isNewStreem
        // set, SendRotate has no effect.
        if (_rotate && !isNewStreem)
        {
            Rotate();
        }
    }

    IEnumerator RotateInStreem()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            Rotate();
        }
    }
}
