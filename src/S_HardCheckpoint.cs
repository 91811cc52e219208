/*
 * Interacting records this position as the checkpoint, restores all keys, reshuffles the bindings
 * and activates the inner object.
 */
using UnityEngine;

public class S_HardCheckpoint : MonoBehaviour, I_Interactable
{
    public GameObject inner;
    public GameObject outer;
    public GameObject border;
    public void Interact()
    {
        GameManager.Instance.lastCheckpoint = this.transform.position;

        GameManager.Instance.FullHeal();
        GameManager.Instance.ShuffleAllKeys();

        inner.SetActive(true);
    }
}
