/*
 * When the player enters this trigger, fires the animator's "Set Dead" trigger and stops any
 * EnemyAI on the same object so it no longer moves; the public Destroy method removes the whole
 * GameObject.
 */
using UnityEngine;

public class DestroySelfOnTouch : MonoBehaviour
{
    Animator Animator;

    private void Awake()
    {
        Animator = gameObject.GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<S_PlayerController>())
        {
            Animator.SetTrigger("Set Dead");

            if (gameObject.GetComponent<EnemyAI>() != null)
            {
                gameObject.GetComponent<EnemyAI>().enabled = false;
            }
        }
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
