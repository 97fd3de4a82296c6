/*
 * Asks the engine to cap rendering at 60 frames per second on awake.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;
    }
}
