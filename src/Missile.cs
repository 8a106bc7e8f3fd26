/*
 * Pushes a 2D body along a set direction, speeding it up linearly over time and facing it that
 * way.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    public Vector2 direction;
    public float initialSpeed = 4f;
    private Rigidbody2D rig;
    public float acc = 5;
    private float t;

    private void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        t += Time.deltaTime;
        // After 2 seconds with the default values, speed is 4 + 5 × 2 = 14.
        rig.velocity = direction.normalized * (initialSpeed + acc * t);

        transform.right = direction;
    }
}
