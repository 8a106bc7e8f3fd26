/*
 * Holds oscillation speed, magnitude, start time and a home position, but Awake and Update have
 * empty bodies.
 */
using UnityEngine;

public class Stage_Oscillate : MonoBehaviour
{
    public float spd = 1;
    public float mag = 50;
    public float starting_t;
    private Vector3 home;

    private void Awake()
    {
        
    }

    private void Update()
    {
        
    }
}
