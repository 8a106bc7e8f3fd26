/*
 * Clones the stage 99 times into a receding backdrop. Copy i sits at z 100i, raised by 0.03 i
 * squared (copy 10 is 3 up) and jittered randomly by up to 0.1i. Its grey tint is 0.2 minus 0.01i.
 * The source stage is then deactivated.
 */
using UnityEngine;

public class SouthAtlantic_EndlessBG : MonoBehaviour
{
    public GameObject stage;
    private int copies = 100;
    private float dist = 100;

    private void Awake()
    {
        float grey = 0.2f;
        for(int i = 1; i < copies; i++)
        {
            grey -= 0.01f;
            GameObject copy = Instantiate(stage);
            copy.transform.position = new Vector3(0,i*i*0.03f,dist*i) + (Vector3)UnityEngine.Random.insideUnitCircle * (i*0.1f);
            Material mat = null;
            // Each copy gets one new material, cloned from its first renderer and shared by all
            // its renderers.
            foreach(MeshRenderer mr in copy.GetComponentsInChildren<MeshRenderer>())
            {
                if(mat == null)
                {
                    mat = new Material(mr.material);
                    mat.SetColor("_Color", new Color(grey, grey, grey, 1));
                }
                mr.material = mat;
            }
        }
        stage.SetActive(false);
    }
}
