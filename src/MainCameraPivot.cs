using UnityEngine;

/// <summary>
/// The pivot the stage camera hangs from: it eases toward the middle of the living fighters and
/// shakes by shake, which dies away. Unscaled time keeps the shake going through a screen freeze.
/// </summary>
public class MainCameraPivot : MonoBehaviour
{
    public static float shake = 0f;

    // How fast the pivot eases toward the fighters, per second.
    public float followSpeed = 3f;
    // Shake lost per second.
    public float shakeDecay = 1.5f;

    Vector3 home;

    void Awake()
    {
        home = transform.position;
    }

    void LateUpdate()
    {
        float dt = Time.unscaledDeltaTime;
        Vector2 sum = Vector2.zero;
        int count = 0;
        if (Fighter.ALL_FIGHTERS != null)
        {
            foreach (Fighter f in Fighter.ALL_FIGHTERS)
            {
                if (f != null && f.gameObject.activeInHierarchy)
                {
                    sum += f.PosForCam();
                    count++;
                }
            }
        }
        if (count > 0)
        {
            Vector2 target = sum / count;
            home = Vector3.Lerp(home, new Vector3(target.x, target.y, home.z), Mathf.Min(1f, dt * followSpeed));
        }

        shake = FTools.FloatMoveToward(shake, 0f, dt * shakeDecay);
        transform.position = home + (Vector3)(Random.insideUnitCircle * shake);
    }
}
