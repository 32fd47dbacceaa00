/*
 * Empty component whose OnDisable and Update hooks run but change nothing.
 */
using UnityEngine;

public class NameUpdater : MonoBehaviour
{
    private void OnDisable()
    {
    }

    private void Update()
    {
    }
}
