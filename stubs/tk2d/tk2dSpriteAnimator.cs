// Stand-in for 2D Toolkit's sprite animation: library, clips, frames and the animator (tk2d is not to be had here).
using System;
using UnityEngine;

/// <summary>
/// Holds named animation clips and an animator that, each Update, advances its clip by fps times
/// elapsed time and puts each newly reached frame's sprite on the tk2d sprite of the same
/// GameObject.
/// </summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        int id = GetClipIdByName(name);
        return id >= 0 ? clips[id] : null;
    }

    public int GetClipIdByName(string name)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i] != null && clips[i].name == name) return i;
        }
        return -1;
    }

    public tk2dSpriteAnimationClip GetClipById(int id)
    {
        return id >= 0 && id < clips.Length ? clips[id] : null;
    }
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30;
    public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public string eventInfo = "";
}

// Driven in Update: a clip of N frames at fps lasts N/fps seconds; Loop, LoopSection, PingPong and
// RandomLoop clips start over, the others stop on their last frame and fire AnimationCompleted.
// A frame with a sprite collection sets that sprite on the tk2d sprite of the same GameObject.
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimation library;
    [SerializeField] private int defaultClipId = 0;
    public bool playAutomatically = false;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private tk2dSpriteAnimationClip currentClip;
    private float clipTime;
    private float clipFps;
    private int shownFrame = -1;
    private bool playing;
    private bool paused;

    public tk2dSpriteAnimation Library
    {
        get { return library; }
        set { library = value; }
    }

    public int DefaultClipId
    {
        get { return defaultClipId; }
        set { defaultClipId = value; }
    }

    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return library != null ? library.GetClipById(defaultClipId) : null; }
    }

    public bool Playing
    {
        get { return playing && !paused; }
    }

    private void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    public void Play()
    {
        if (currentClip == null) currentClip = DefaultClip;
        Play(currentClip);
    }

    public void Play(string name)
    {
        var clip = library != null ? library.GetClipByName(name) : null;
        if (clip == null) Debug.LogError("tk2dSpriteAnimator: no clip named " + name);
        else Play(clip);
    }

    // Playing the clip that already plays goes on with it, as in stock tk2d.
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        paused = false;
        clipFps = clip.fps;
        if (playing && clip == currentClip) return;
        currentClip = clip;
        clipTime = 0;
        shownFrame = -1;
        playing = clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single && clip.fps > 0;
        ShowFrame(0);
    }

    public bool IsPlaying(string name)
    {
        return Playing && currentClip != null && currentClip.name == name;
    }

    public void Stop()
    {
        playing = false;
        paused = false;
    }

    public void Pause()
    {
        paused = true;
    }

    public void SetFrame(int currFrame)
    {
        if (currentClip == null) currentClip = DefaultClip;
        if (currentClip == null || currentClip.frames.Length == 0) return;
        int frame = currFrame % currentClip.frames.Length;
        clipTime = frame;
        ShowFrame(frame);
    }

    private void Update()
    {
        if (!playing || paused || currentClip == null) return;
        int count = currentClip.frames.Length;
        clipTime += Time.deltaTime * clipFps;
        var mode = currentClip.wrapMode;
        if (mode == tk2dSpriteAnimationClip.WrapMode.PingPong && count > 1)
        {
            int period = 2 * count - 2;
            int f = (int)clipTime % period;
            ShowFrame(f < count ? f : period - f);
        }
        else if (mode == tk2dSpriteAnimationClip.WrapMode.Loop || mode == tk2dSpriteAnimationClip.WrapMode.LoopSection
            || mode == tk2dSpriteAnimationClip.WrapMode.RandomLoop || mode == tk2dSpriteAnimationClip.WrapMode.PingPong)
        {
            if (count > 0) ShowFrame((int)clipTime % count);
        }
        else if (clipTime < count)
        {
            // A RandomFrame clip plays its frames in order and then stops in this stub, while
            // stock tk2d shows a frame chosen at random.
            ShowFrame((int)clipTime);
        }
        else
        {
            ShowFrame(count - 1);
            playing = false;
            if (AnimationCompleted != null) AnimationCompleted(this, currentClip);
        }
    }

    private void ShowFrame(int index)
    {
        if (index == shownFrame || currentClip == null || index < 0 || index >= currentClip.frames.Length) return;
        shownFrame = index;
        // A frame's eventInfo is never read here, so no frame event fires in this stub, unlike
        // stock tk2d, which raises an event on frames marked to trigger one.
        var frame = currentClip.frames[index];
        var sprite = GetComponent<tk2dBaseSprite>();
        if (frame != null && frame.spriteCollection != null && sprite != null) sprite.SetSprite(frame.spriteCollection, frame.spriteId);
    }
}
