/*
 * Damages the player on trigger contact, deferring the hit to LateUpdate so it lands only while
 * this collider is still enabled, and can return the player to the checkpoint after sendDelay
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DamagePlayerOnTouch : MonoBehaviour
{
    public float sendDelay = 0.3f;
    public bool sendToCheckpoint;
    private bool damagePlayer;

    private void LateUpdate()
    {
        if (damagePlayer && GetComponent<Collider2D>().enabled)
        {
            GameManager.Instance.GetDamage();

            if (sendToCheckpoint)
                StartCoroutine(SendToCheckpointCoroutine());

            // Reset so one trigger entry yields a single damage call.
            damagePlayer = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<S_PlayerController>())
        {
            damagePlayer = true;
        }
    }

    IEnumerator SendToCheckpointCoroutine()
    {
        yield return new WaitForSeconds(sendDelay);
        GameManager.Instance.SendToCheckpoint();
    }
}
