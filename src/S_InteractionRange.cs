/*
 * Trigger that tells the player controller which interactable object is in range, clearing it on
 * exit only if that same object leaves.
 */
using UnityEngine;

public class S_InteractionRange : MonoBehaviour
{
    public S_PlayerController pc;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.GetComponentInChildren<I_Interactable>() != null)
        {
            pc.selectedInteractableGO = other.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if(pc.selectedInteractableGO == other.gameObject)
        {
            pc.selectedInteractableGO = null;
        }
    }
}
