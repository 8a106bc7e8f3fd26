/*
 * Renders the spinning model's feedback. WarpRtn reads the warp vectors that Omen's Y publishes:
 * it pins the model at the start point, flickers it along the path for about a quarter second,
 * then zeroes both vectors to tell Y the warp has finished. Update fades the line renderer by how
 * far the model faces into the 2D plane and makes the mesh flicker while the fighter is helpless.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OmenModel : MonoBehaviour
{
    public float signalStrength;
    public Vector2 direction2D;
    public LineRenderer lr;
    MeshFilter mf;
    Omen parent;
    MeshRenderer mr;
    Fighter fighter;
    /// <summary>
    /// Static, so the local position of the first instance to wake is shared by every instance as
    /// its resting place.
    /// </summary>
    private static Vector3 basepos;
    static bool baseposset = false;
    List<Vector3> baseVerts = new List<Vector3>();
    void Awake()
    {
        if (!baseposset)
        {
            basepos = transform.localPosition;
            baseposset = true;
        }
        fighter = transform.parent.GetComponent<Fighter>();
        mr = GetComponent<MeshRenderer>();
        parent = transform.parent.GetComponent<Omen>();
        mf = GetComponent<MeshFilter>();
        mf.mesh.GetVertices(baseVerts);
    }

    void OnEnable()
    {
        // Restarts the routine on each enable, so only one copy runs.
        StopAllCoroutines();
        StartCoroutine(WarpRtn());
    }
    IEnumerator WarpRtn()
    {
        while (true)
        {
            yield return 1;
            // While a warp start is set, the model stays at the old spot even though the body has
            // moved.
            if(parent.warp_from.magnitude > 0)
            {
                transform.position = parent.warp_from;
                if(parent.warp_to.magnitude > 0)
                {
                    List<Vector3> from = new List<Vector3>();

                    for(int i = 0; i < baseVerts.Count; i++)
                    {
                        from.Add(baseVerts[i]);
                    }
                    List<Vector3> dests = new List<Vector3>();
                    var relTo = transform.InverseTransformPoint(parent.warp_to - parent.warp_from);
                    for(int i = 0; i < from.Count; i++)
                    {
                        dests.Add(from[i] + relTo);
                    }

                    float t = 0;
                    // t grows by 4 per second, so for about 0.25 s the model jumps to a random
                    // point on the path each frame.
                    while (t < 1)
                    {
                        yield return 1;
                        t += Time.deltaTime * 4;
                        transform.position = Vector3.Lerp(parent.warp_from, parent.warp_to, UnityEngine.Random.Range(0f, 1f));
                    }
                    // Clearing both vectors is the signal that lets Y go on.
                    parent.warp_from = Vector3.zero;
                    parent.warp_to = Vector3.zero;
                }
            }
            else
            {
                transform.localPosition = basepos;
            }
        }
    }
    void Update()
    {
        Vector3 forward = transform.forward.normalized;
        forward.z = 0;
        signalStrength = forward.magnitude;
        // Squared planar length of forward: 1 in the plane, 0 when pointing along z. The line
        // alpha is its square, so a planar length of 0.8 gives alpha 0.41.
        signalStrength *= signalStrength;
        direction2D = forward;
        lr.startColor = new Color(1, 1, 1, signalStrength * signalStrength);
        lr.endColor = new Color(1, 1, 1, signalStrength * signalStrength);

        FlickerUpdate();
    }
    void FlickerUpdate()
    {
        if (fighter.Helpless())
        {
            // The value spans 0..2 and shows above 0.5, so the model is visible about two thirds
            // of the time. Using real time keeps it flickering during screen freezes.
            float a = Mathf.Sin(Time.realtimeSinceStartup * 150) + 1;
            mr.enabled = a > 0.5f;
        }
        else
        {
            mr.enabled = true;
        }
    }
}
