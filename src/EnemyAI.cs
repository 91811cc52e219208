/*
 * Patrols back and forth between the object's starting position and otherPosition in FixedUpdate,
 * flipping the sprite to face the direction of travel.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public float speed = 3;

    Vector2[] targets = new Vector2[2];
    int currentTarget = 1;

    public Transform otherPosition;

    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        targets[0] = transform.position;
        targets[1] = otherPosition.position;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, otherPosition.position);
    }

    void FixedUpdate()
    {
        // flipX is set when the target lies to the left, that is when the current x exceeds the
        // target x.
        spriteRenderer.flipX = transform.position.x - targets[currentTarget].x > 0;

        transform.position = Vector2.MoveTowards(transform.position, targets[currentTarget], Time.fixedDeltaTime * speed);

        // Switches target once within one step's distance, wrapping index 1 back to 0, so the
        // enemy alternates between the two points.
        if (Vector2.Distance(transform.position, targets[currentTarget]) < Time.fixedDeltaTime * speed)
        {
            currentTarget++;
            if (currentTarget >= targets.Length)
            {
                currentTarget = 0;
            }
        }
    }
}
