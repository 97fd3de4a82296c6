/*
 * Loads the Boot scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BeginController : MonoBehaviour
{
    private void Start()
    {
        SceneManager.LoadScene("Boot");
    }

}
