/*
 * Records its position as the GameManager's last checkpoint when the player enters its trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoftCheckpoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<S_PlayerController>())
        {
            GameManager.Instance.lastCheckpoint = transform.position;
        }
    }
}
