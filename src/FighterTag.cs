using UnityEngine;

/// <summary>
/// The player's tag (FFF.tags) shown in a TextMesh above its fighter; empty while the fighter is
/// dead, and gone with it.
/// </summary>
public class FighterTag : MonoBehaviour
{
    public Fighter parent;
    public Vector3 offset = new Vector3(0f, 1.5f, -1f);

    TextMesh text;

    void Awake()
    {
        text = GetComponent<TextMesh>();
    }

    void LateUpdate()
    {
        if (parent == null)
        {
            Destroy(gameObject);
            return;
        }
        text.text = parent.gameObject.activeInHierarchy ? FFF.tags[parent.player] : string.Empty;
        transform.position = parent.transform.position + offset;
    }
}
