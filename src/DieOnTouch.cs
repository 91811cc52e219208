/*
 * On player contact, restores all disabled keys, reshuffles every bound key and returns the player
 * to the last checkpoint.
 */
using UnityEngine;

public class DieOnTouch : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<S_PlayerController>())
        {
            GameManager.Instance.FullHeal();
            GameManager.Instance.ShuffleAllKeys();
            GameManager.Instance.SendToCheckpoint();
        }
    }
}
