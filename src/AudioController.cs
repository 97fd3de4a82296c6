using UnityEngine;

public class AudioController : BaseController
{
    private AudioClip _loopClip;

    // No sound is played here; the clip is loaded and kept.
    public void PlayLoop(string path)
    {
        _loopClip = Resources.Load<AudioClip>(path);
        Debug.Log("Play loop: " + path);
    }
}
