/*
 * First interaction hides all doors and freezes the player's controller for three seconds, then
 * restores the doors with lastDoor opened; later interactions advance to the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_FakeNextLevel : MonoBehaviour, I_Interactable
{
    public S_DoorContainer DoorContainer;

    private bool activatedFirstTime;
    public void Interact()
    {
        // activatedFirstTime is set only when the coroutine ends, so interacting again during the
        // three seconds starts a second fall.
        if (!activatedFirstTime)
        {
            DoorContainer.SetActiveAllDoors(false);

            StartCoroutine(PlayerFall());
        }
        else
        {
            GameManager.Instance.GoToNextLevel();
        }
    }

    IEnumerator PlayerFall()
    {
        GameManager.Instance.PlayerController.enabled = false;
        yield return new WaitForSeconds(3f);
        GameManager.Instance.PlayerController.enabled = true;

        DoorContainer.SetActiveAllDoors(true);
        DoorContainer.OpenLastDoor();

        activatedFirstTime = true;
    }
}
