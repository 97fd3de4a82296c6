/*
 * Settings whose property setters store the new value and then invoke OnValueChanged. The setters
 * fire even when the value is unchanged. Sound, music and notification default to on.
 */
using System;
using UnityEngine;

[Serializable]
public class SettingData
{
    private int _CurrentLevel;
    private bool _hasLikeFanpage;
    private bool _sound = true;
    private bool _music = true;
    private bool _notification = true;

    /// <summary>
    /// JsonIgnore keeps the delegate out of Newtonsoft JSON, so subscribers are neither saved nor
    /// restored.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public Action OnValueChanged;
    public int CurrentLevel
    {
        get => _CurrentLevel;
        set
        {
            _CurrentLevel = value;
            OnValueChanged?.Invoke();
        }
    }

    public bool HasLikeFanpage
    {
        get => _hasLikeFanpage;
        set
        {
            _hasLikeFanpage = value;
            OnValueChanged?.Invoke();
        }
    }

    public bool Sound
    {
        get => _sound;
        set
        {
            _sound = value;
            OnValueChanged?.Invoke();
        }
    }

    public bool Music
    {
        get => _music;
        set
        {
            _music = value;
            OnValueChanged?.Invoke();
        }
    }

    public bool Notification
    {
        get => _notification;
        set
        {
            _notification = value;
            OnValueChanged?.Invoke();
        }
    }
}
