using UnityEngine;

/// <summary>
/// Finds the stage nodes of the loaded stage.
/// </summary>
public static class StageNodeMap
{
    /// <summary>
    /// The active node nearest to the position, or null when the stage has none.
    /// </summary>
    public static StageNode ClosestNode(Vector2 position)
    {
        StageNode[] nodes = Object.FindObjectsOfType<StageNode>();
        StageNode closest = null;
        float best = 0f;
        for (int i = 0; i < nodes.Length; i++)
        {
            float d = (nodes[i].Position() - position).sqrMagnitude;
            if (closest == null || d < best)
            {
                closest = nodes[i];
                best = d;
            }
        }
        return closest;
    }
}
