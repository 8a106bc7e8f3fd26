/*
 * An intro splash. Awake hides the logo and title, clears the text and resets FFF.WIN. Start runs
 * two coroutines at once: one shows a random caption for timeToText seconds, and the other reveals
 * the logo after time seconds. After endTime more seconds, the particles freeze and the camera
 * shakes with faster and stronger jolts. After about 0.65 s, the title appears and this object
 * deactivates itself, which also stops its coroutines and its Update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;

public class JailLogo : MonoBehaviour
{
    public float timeToText = 1.5f;
    public float time = 3f;
    public float endTime = 1f;

    public GameObject logoObject;
    public GameObject titleObject;

    public TextMesh myText;

    public List<string> textStrings;

    public Camera cam;

    private void Awake()
    {
        logoObject.SetActive(false);
        titleObject.SetActive(false);
        myText.text = string.Empty;
        FFF.WIN = false;
    }

    private void Start()
    {
        StartCoroutine(ShowLogo());
        StartCoroutine(ShowText());
    }

    IEnumerator ShowText()
    {
        // The upper bound is exclusive, so every entry can be picked; an empty list makes the
        // lookup throw.
        myText.text = textStrings[UnityEngine.Random.Range(0, textStrings.Count)];
        yield return new WaitForSeconds(timeToText);
        myText.text = string.Empty;
    }

    IEnumerator ShowLogo()
    {
        yield return new WaitForSeconds(time);

        myText.text = string.Empty;
        // Starting at zero scale lets Update grow the logo toward twice its size; the lerp
        // fraction is deltaTime times 30, which is about half the remaining gap per frame at 60
        // fps.
        logoObject.transform.localScale = Vector3.zero;
        logoObject.SetActive(true);
        yield return new WaitForSeconds(endTime);

        // Total time budget for the freeze pause and the shake loop together.
        float t = 0.65f;

        foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            var main = p.main;
            // A simulation speed of zero freezes every child particle system in place.
            main.simulationSpeed = 0f;
        }

        float pause = 0.07f;
        yield return new WaitForSeconds(pause);
        t -= pause;

        float joltTimer = 0.02f;
        Vector3 offset = UnityEngine.Random.insideUnitCircle.normalized * 0.8f;

        float elapsed = 0f;
        Vector3 camStart = cam.transform.position;
        float joltWait = 0.12f;
        while (true)
        {
            elapsed += Time.deltaTime;
            yield return null;
            // Each jolt waits less than the last, because joltWait falls by elapsed time, so the
            // jolts speed up.
            joltWait -= Time.deltaTime * 1f;
            joltTimer -= Time.deltaTime;
            if(joltTimer <= 0f)
            {
                offset += (Vector3)UnityEngine.Random.insideUnitCircle.normalized * 0.4f;
                offset = offset.normalized * 0.6f;
                // The offset grows with the elapsed time, so the shake gets stronger toward the end.
                offset *= 0.5f + elapsed * 5f;

                joltTimer += joltWait;
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    var main = p.main;
                    // Each jolt lets the particles creep at a random speed between 0 and 0.1.
                    main.simulationSpeed = UnityEngine.Random.Range(0f, 0.1f);
                }
                // The offset is scaled by elapsed over 0.06, so the camera displacement grows over
                // time; camStart is never restored.
                cam.transform.position = camStart + 1f * offset * elapsed / 0.06f;
                // The rotations add up from jolt to jolt because the camera is never reset.
                cam.transform.Rotate(UnityEngine.Random.insideUnitSphere);
            }

            t -= Time.deltaTime;
            if(t < 0f)
            {
                break;
            }
        }
        titleObject.SetActive(true);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        logoObject.transform.localScale = Vector3.Lerp(logoObject.transform.localScale, Vector3.one * 2f, Time.deltaTime * 30f);
    }
}
