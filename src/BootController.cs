/*
 * Asks MainController to load the Game scene when this object starts.
 */
using UnityEngine;

public class BootController : BaseController
{
    void Start()
    {
        MainController.LoadScene("Game");
    }

}
