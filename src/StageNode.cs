using UnityEngine;

/// <summary>
/// A point on the stage, placed by the stage, that CPU players head for when they recover.
/// </summary>
public class StageNode : MonoBehaviour
{
    public Vector2 Position()
    {
        return transform.position;
    }
}
