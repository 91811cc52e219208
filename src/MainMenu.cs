/*
 * Menu input polled every frame: Shift+Return loads scene 1, Ctrl+Insert swaps the menu for the
 * credits panel, Backspace swaps back, and Escape quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject menu;
    public GameObject credits;

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        { 
            if (Input.GetKey(KeyCode.Return))
            {
                SceneManager.LoadScene(1);
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKey(KeyCode.Insert))
            {
                menu.SetActive(false);
                credits.SetActive(true);
            }
        }

        if (Input.GetKey(KeyCode.Backspace))
        {
            menu.SetActive(true);
            credits.SetActive(false);
        }

        // Application.Quit has no effect inside the Unity editor.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
