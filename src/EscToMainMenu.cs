/*
 * Loads scene index 0 while the E, S and C keys are held together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EscToMainMenu : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.C))
        {
            SceneManager.LoadScene(0);
        }
    }
}
