/*
 * Pickup that, when the player touches it, plays its sound if it has an AudioSource, heals through
 * GameManager and hides itself.
 */
using UnityEngine;

public class S_Collectible : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<S_PlayerController>())
        {
            AudioSource a = GetComponent<AudioSource>();

            if (a != null)
                a.Play();

            GameManager.Instance.Heal();
            // Disabling the renderer, collider and this script makes the pickup usable once.
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
            this.enabled = false;
        }
    }
}
