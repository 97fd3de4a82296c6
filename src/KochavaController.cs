/*
 * Runs an empty initialisation step from Awake, after the base Awake.
 */
using UnityEngine;

public class KochavaController : BaseController
{
    public override void Awake()
    {
        base.Awake();
        InitKochava();
    }

    void InitKochava()
    {
    }
}
