/*
 * Saved per-nest state: id, unlock flag and a float current value.
 */
using UnityEngine;

public class NestData
{
    public int NestId;
    public bool IsUnlock;
    public float CurrentValue;
}
