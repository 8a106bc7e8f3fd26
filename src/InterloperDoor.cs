/*
 * Holds the door's AnimSet and, from Start on, exposes the most recently started door as inst.
 */
using UnityEngine;

public class InterloperDoor : MonoBehaviour
{
    public static InterloperDoor inst;

    AnimSet anim;

    public AnimSet Anim()
    {
        return anim;
    }

    

    private void Awake()
    {
        anim = GetComponent<AnimSet>();
    }

    private void Start()
    {
        inst = this;
    }

    
}
