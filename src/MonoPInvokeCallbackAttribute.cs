/*
 * Declares an attribute whose constructor takes a Type and keeps nothing.
 */
using UnityEngine;
using System;
using TMPro;
using Random = UnityEngine.Random;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type) { }
}
