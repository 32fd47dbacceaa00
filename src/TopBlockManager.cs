/*
 * Singleton component that logs an error whenever its Start runs.
 */
using UnityEngine;

public class TopBlockManager : Singleton<TopBlockManager>
{
    void Start()
    {
        Debug.LogError("[TopBlockManager][Start] Data is not assigned!");
    }
}
