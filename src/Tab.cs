/*
 * Acts as a tab bar: clicking button i calls SetFocus(i), which stores i, disables button i,
 * re-enables the rest and hands the registered callback to InvokeAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tab : BaseController
{
    public List<Button> Buttons;
    public int Value;

    private Action _focusCallBack;

    public override void Awake()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            // Per-iteration copy, so each listener passes its own index.
            int index = i;
            Buttons[i].onClick.AddListener(() => SetFocus(index));
        }
    }

    public void SetFocusCallBack(Action callBack)
    {
        _focusCallBack = callBack;
    }

    public void SetFocus(int value)
    {
        Value = value;
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].interactable = i != value;
        }
        InvokeAction(_focusCallBack);
    }
}
