/*
 * Handles player contact with an enemy: it hurts the player unless the player is above it and
 * horizontally within positionRange (a stomp), and when destroyable it plays the death animation
 * and sound and disables its movement or shooting. A checkpoint return can follow the damage after
 * sendDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class EnemyCollider : MonoBehaviour
{
    public float sendDelay = 0.3f;
    public float positionRange = .5f;
    public bool canBeDestroyed = true; 
    public bool damagePlayer = true;
    public bool sendToCheckpoint;
    private Animator Animator;
    AudioSource audioSource;

    private void Awake()
    {
        Animator = gameObject.GetComponent<Animator>();
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<S_PlayerController>())
        {
            if (damagePlayer)
            {
                // Stomp test: with positionRange 0.5 and the enemy at x 2.0, a player above it at
                // x 2.3 gives 0.3 < 0.5, so no damage; at x 2.6 the player is hurt.
                if (!(Mathf.Abs(collision.transform.position.x - transform.position.x) < positionRange
                        && collision.transform.position.y > transform.position.y))
                {
                    GameManager.Instance.GetDamage();

                    if (sendToCheckpoint)
                        StartCoroutine(SendToCheckpointCoroutine());
                }
            }
            
            if (canBeDestroyed)
            {
                // && binds tighter than ||, so a damaging enemy dies on any contact, while a
                // harmless one dies only when stomped.
                if (damagePlayer || Mathf.Abs(collision.transform.position.x - transform.position.x) < positionRange
                        && collision.transform.position.y > transform.position.y)
                {
                    Animator.SetTrigger("Set Dead");


                    audioSource.Play();


                    if (gameObject.GetComponent<EnemyAI>() != null)
                    {
                        gameObject.GetComponent<EnemyAI>().enabled = false;
                    }

                    if (gameObject.GetComponent<TurretShooting>() != null)
                    {
                        gameObject.GetComponent<TurretShooting>().enabled = false;
                    }
                }
            }
        }
    }

    IEnumerator SendToCheckpointCoroutine()
    {
        yield return new WaitForSeconds(sendDelay);
        GameManager.Instance.SendToCheckpoint();
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
