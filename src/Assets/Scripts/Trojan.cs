/*
 * A map object whose additionalInfo_1 counts finished works from 0 to 2, with animator states
 * "Idle 1" to "Idle 3" matching that count. At stage 2 its mesh collider is disabled, so no
 * further work can be started on it. Init subscribes to the task manager's tasks-completed event.
 * When that event fires on level 49 with the stage at 2, the object hides itself and spawns the
 * moving horse prefab.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class Trojan : BaseMapObject
  {
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject movableTrojan;
    /// <summary>
    /// The trailing space is part of the state name, so stage 0 plays "Idle 1" and stage 2 plays
    /// "Idle 3".
    /// </summary>
    private const string idle = "Idle ";

    public override void Init(ObjectType objType)
    {
      base.Init(objType);
      this.animator.Play(idle + (this.additionalInfo_1 + 1).ToString());
      TaskManager.I.event_tasksCompleted += new System.Action(this.OnTasksComplete);
      if (this.additionalInfo_1 != 2)
        return;
      this.GetComponent<MeshCollider>().enabled = false;
    }

    public override void WorkFinished(Unit worker, ActionType action)
    {
      base.WorkFinished(worker, action);
      ++this.additionalInfo_1;
      // Guards the state name from going past "Idle 3" if more work is reported.
      if (this.additionalInfo_1 < 3)
        this.animator.Play(idle + (this.additionalInfo_1 + 1).ToString());
      if (this.additionalInfo_1 != 2)
        return;
      this.GetComponent<MeshCollider>().enabled = false;
    }

    public override bool DeInit(bool destroy = false, float destroyDelay = 0.0f) => base.DeInit(destroy, destroyDelay);

    public void MoveHorse()
    {
      MovableTrojan movable = Object.Instantiate<GameObject>(this.movableTrojan, this.transform.position, Quaternion.identity).GetComponent<MovableTrojan>();
      movable.Move();
      this.gameObject.SetActive(false);
    }

    private void OnTasksComplete()
    {
      if (this.additionalInfo_1 == 2 && Player.Instance.CurrentLevel == 49)
        this.MoveHorse();
      // Removes itself after the first firing. Removing a delegate that is already gone has no
      // effect, so the later removal in OnDestroy is harmless.
      TaskManager.I.event_tasksCompleted -= new System.Action(this.OnTasksComplete);
    }

    private void OnDestroy()
    {
      TaskManager.I.event_tasksCompleted -= new System.Action(this.OnTasksComplete);
    }
  }
}
