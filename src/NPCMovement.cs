/*
 * Moves a rigidbody back and forth along one axis at a fixed speed and reverses it when it hits
 * the walls or another ghost.
 */
using UnityEngine;

public class NPCMovement : MonoBehaviour
{
    private float moveSpeed = 2f;
    public string directionToMove;

    private Vector2 currentDirection;
    public Rigidbody2D rb;
    // Start is called before the first frame update

    private void Start()
    {
        // Any value other than "vertical" gives horizontal movement.
        if (directionToMove == "vertical")
        {
            currentDirection = Vector2.up;
        } else {
            currentDirection = Vector2.right;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        // The step is scaled by fixedDeltaTime, so the body moves 2 units per second.
        rb.MovePosition(rb.position + currentDirection * moveSpeed * Time.fixedDeltaTime);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Walls" || collision.gameObject.name.Contains("ghost"))
        {
            // Multiplying by -1 flips the direction along the same axis.
            currentDirection *= -1;
        }
    }
}
