/*
 * Moves a projectile horizontally toward the side where the player stood when it spawned; it
 * damages the player on contact and disappears on hitting the player or any object on layer 6.
 */
using UnityEngine;

public class ProjectileMovement : MonoBehaviour
{
    [SerializeField] float projectileSpeed;

    float playerPosition;


    bool playerIsLeft;

    private void Start()
    {
        // Direction is fixed once in Start; if the player is right of or level with the spawn x,
        // playerIsLeft stays false and it flies right.
        if (GameManager.Instance.PlayerController.gameObject.transform.position.x < gameObject.transform.position.x)
        {
            playerIsLeft = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.name);
        if (collision.GetComponent<S_PlayerController>())
        {
            GameManager.Instance.GetDamage();
            Destroy(gameObject);
        }
        else if (collision.gameObject.layer == 6)
        {
            Destroy(gameObject);
        }
    }


    void Update()
    {
        // Speed is in units per second, scaled by the frame's deltaTime.
        if (playerIsLeft)
        {
            gameObject.transform.position = new Vector2(gameObject.transform.position.x - projectileSpeed * Time.deltaTime, gameObject.transform.position.y);
        }
        else
        {
            gameObject.transform.position = new Vector2(gameObject.transform.position.x + projectileSpeed * Time.deltaTime, gameObject.transform.position.y);
        }
    }
}
