using UnityEngine;

public class AudioController : BaseController
{
    // No sound is played here; the request is printed.
    public void PlayLoop(string path)
    {
        Debug.Log("Play loop: " + path);
    }
}
