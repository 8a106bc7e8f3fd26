/*
 * Leash for the Poopy fighter. Each Y press attaches a DistanceJoint2D to the first other fighter
 * in Fighter.ALL_FIGHTERS. The joint stays enabled while a target is set, and this class never
 * clears it.
 */
using UnityEngine;

public class PoopyLeash : MonoBehaviour
{
    private Poopy parent;
    private Fighter fighter;
    private Fighter attachedTo;

    public DistanceJoint2D connection;

    private void Awake()
    {
        // Expects the Poopy move set on this object's grandparent.
        parent = transform.parent.parent.GetComponent<Poopy>();
        fighter = parent.GetComponent<Fighter>();
    }

    private void Update()
    {
        if (Controls.ButtonDown("Y", fighter.player))
        {
            for(int i = 0; i < Fighter.ALL_FIGHTERS.Count; i++)
                if(Fighter.ALL_FIGHTERS[i] != fighter)
                {
                    AttachTo(Fighter.ALL_FIGHTERS[i]);
                    break;
                }
        }


        connection.enabled = attachedTo != null;
    }

    private void AttachTo(Fighter f)
    {
        attachedTo = f;
        connection.connectedBody = f.Rig();
        connection.enabled = true;
    }
}
