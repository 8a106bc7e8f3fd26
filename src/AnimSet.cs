using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named sprite animations played on the SpriteRenderer of this object.
/// </summary>
public class AnimSet : MonoBehaviour
{
    [System.Serializable]
    public class Anim
    {
        public string name;
        public List<Sprite> frames;
        public float fps = 12f;
        public bool loop = true;
    }

    public List<Anim> animations = new List<Anim>();

    /// <summary>
    /// True once a non-looping animation has shown its last frame.
    /// </summary>
    public bool done { get; private set; }

    SpriteRenderer sr;
    Anim current;
    float time;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Switches to the named animation from its first frame; asking for the one already playing
    /// goes on with it unless restart is set. An unknown name changes nothing.
    /// </summary>
    public void SetAnimation(string name, bool restart = false)
    {
        if (current != null && current.name == name && !restart)
        {
            return;
        }
        Anim next = animations.Find(a => a.name == name);
        if (next == null)
        {
            return;
        }
        current = next;
        time = 0f;
        done = false;
        ShowFrame();
    }

    void Update()
    {
        if (current == null)
        {
            return;
        }
        time += Time.deltaTime;
        ShowFrame();
    }

    void ShowFrame()
    {
        int count = current.frames.Count;
        if (count == 0)
        {
            done = !current.loop;
            return;
        }
        int frame = Mathf.FloorToInt(time * current.fps);
        if (current.loop)
        {
            frame %= count;
        }
        else if (frame >= count - 1)
        {
            frame = count - 1;
            done = true;
        }
        sr.sprite = current.frames[frame];
    }
}
