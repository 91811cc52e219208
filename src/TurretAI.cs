/*
 * Turns the turret's sprite each frame to face the player horizontally, flipping it when the
 * player is to the left.
 */
using UnityEngine;

public class TurretAI : MonoBehaviour
{
    private GameManager gameManager;
    private float playerPosition;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        // Cached in Awake, so GameManager must have set Instance before this turret wakes.
        gameManager = GameManager.Instance;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        playerPosition = gameManager.PlayerController.gameObject.transform.position.x;

        if (playerPosition < gameObject.transform.position.x)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }
    }
}
