/*
 * Turns a turret toward the player every frame and, when the player is within playerInRange, fires
 * a projectile then waits a random cooldown.
 */
using UnityEngine;

public class TurretShooting : MonoBehaviour
{
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private float shootCooldownMin;
    [SerializeField] private float shootCooldownMax;
    private float shootTimer;
    public float projectileOffset = 0.5f;
    public float playerInRange = 20f;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        shootTimer = 0;

        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        var goToLeft = GameManager.Instance.PlayerController.gameObject.transform.position.x < transform.position.x;

       
        if (goToLeft)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }


        // While cooling down the turret still turns but skips the range check; the timer starts at
        // 0, so the first in-range frame fires immediately.
        if(shootTimer > 0)
        {
            shootTimer -= Time.deltaTime;
            return;
        }

        var dist = Vector2.Distance(GameManager.Instance.PlayerController.transform.position, transform.position);
        if (dist < playerInRange)
        {
            // Spawns projectileOffset toward the player's side and 0.2 above the turret, for
            // example 0.5 left when the player is on the left.
            Instantiate(projectilePrefab, new Vector3(transform.position.x + (goToLeft ? -projectileOffset : projectileOffset), transform.position.y + 0.2f), transform.rotation);

            shootTimer = Random.Range(shootCooldownMin, shootCooldownMax);
        }
        
    }
}
