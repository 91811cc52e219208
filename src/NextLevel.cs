/*
 * Interactable that plays its sound and, after delayToLoadLevel seconds, asks GameManager for the
 * next level; innerActive lets only the first Interact count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour, I_Interactable
{
    public float delayToLoadLevel = .3f;

    private bool innerActive = true;
    private void Start()
    {
        innerActive = true;
    }

    public void Interact()
    {
        if (innerActive)
        {
            GetComponent<AudioSource>().Play();

            StartCoroutine(LoadLevel());
            // Cleared right after starting the coroutine so repeated presses during the delay load
            // only one level.
            innerActive = false;
        }
    }

    IEnumerator LoadLevel()
    {
        yield return new WaitForSeconds(delayToLoadLevel);
        GameManager.Instance.GoToNextLevel();
    }
}
