/*
 * Contract for objects that receive a Hit and report a bool result.
 */
using UnityEngine;
public interface CanHit
{
    bool Hit(Hit h);
}
