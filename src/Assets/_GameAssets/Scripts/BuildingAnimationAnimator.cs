/*
 * Drives a building's work animation through the Animator's "work" bool and switches two lists of
 * objects on and off in step with it. Play and Stop set the bool and toggle the lists. PlayAndStop
 * schedules Stop after the given delay. StopImmediately also jumps straight to the idle state and
 * raises event_finished, which plain Stop does not do.
 */
using System.Collections.Generic;

using UnityEngine;

///<summary>
/// АНИМАЦИЯ ПОСТРОЙКИ ДОМА
///</summary>
public class BuildingAnimationAnimator : MonoBehaviour
{

    [SerializeField]
    private Animator animator;
    public List<GameObject> objectsOnIdle = new List<GameObject>();
    public List<GameObject> objectsOnWork = new List<GameObject>();
    public event System.Action<BuildingAnimationAnimator> event_finished;

    const string idle = "idle";
    const string work = "work";

    void Awake()
    {
        if (TimeManagerEngine.wqSingleWindowManager.I)
        { }

    }

    void OnDestroy()
    { }

    void OnValidate()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Reads true only while layer 0's current state is named "work"; a missing Animator reads as
    /// not playing.
    /// </summary>
    public bool IsPlaying
    {
        get {
            if (animator)
            {
                return animator.GetCurrentAnimatorStateInfo(0).IsName(work);
            }
            return false; 
        }
    }

    public void PlayAndStop(float timeToStop)
    {
        Play();
        TimeManagerEngine.ScheduleHelper.I.ScheduleAction(Stop, timeToStop);
    }

    [ContextMenu("Play")]
    public void Play()
    {
        if (animator)
            animator.SetBool(work, true);
        SetActive(true);
    }

    [ContextMenu("Stop")]
    public void Stop()
    {
        if (animator)
            animator.SetBool(work, false);
        SetActive(false);
    }

    [ContextMenu("StopImmediately")]
    public void StopImmediately()
    {
        Stop();
        if (animator)
            animator.Play(idle);
        if (event_finished != null)
            event_finished(this);
    }

    /// <summary>
    /// Play passes true, so objectsOnIdle are switched on and objectsOnWork are switched off; Stop
    /// reverses both lists.
    /// </summary>
    void SetActive( bool active)
    {
        foreach (var item in objectsOnIdle)
        {
            item.SetActive(active);
        }

        foreach (var item in objectsOnWork)
        {
            item.SetActive(!active);
        }
    }
}
