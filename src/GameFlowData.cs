using UnityEngine;

public class GameFlowData
{
    /// <summary>
    /// Column A
    /// </summary>
    public EUnlockFeature FeatureUnlock;

    /// <summary>
    /// Column B
    /// </summary>
    public EGameFlowType FlowType;

    /// <summary>
    /// Column E assign Level or Land to unlock feature
    /// </summary>
    public int RequireValue;

    public bool Unlocked;
}
