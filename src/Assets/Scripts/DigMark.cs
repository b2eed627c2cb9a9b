/*
 * Dig marks are obstacles that share two static values across all instances: the number of live
 * marks and a found flag. Start and OnDestroy keep the count, and the found flag is cleared only
 * when the last mark is destroyed. Finished work on an unmarked dig either rolls for the treasure
 * or removes the mark. Once a mark has won the roll, further work on it spawns the treasure
 * obstacle instead.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class DigMark : Obstacle
  {
    /// <summary>
    /// Shared by every dig mark, so each roll depends on how many marks are still alive.
    /// </summary>
    private static int markCount;
    private static bool isFound;
    [SerializeField]
    private GameObject treasurePrefab;

    private void Start() => ++DigMark.markCount;

    private void OnDestroy()
    {
      --DigMark.markCount;
      if (DigMark.markCount != 0)
        return;
      DigMark.isFound = false;
    }

    public override void WorkFinished(Unit worker, ActionType action)
    {
      base.WorkFinished(worker, action);
      if (this.additionalInfo_1 == 0)
      {
        if (DigMark.isFound)
        {
          this.DestroyMark();
        }
        else
        {
          // Random.Range with ints excludes the maximum, so the roll wins with odds 1 in
          // markCount. With 3 marks it picks from 0..2 and wins on 2; with 1 mark left it always
          // returns 0, which equals 0, so the last mark always wins.
          if (Random.Range(0, DigMark.markCount) == DigMark.markCount - 1)
          {
            // Raising additionalInfo_1 sends the next finished work to ShowTreasure instead of a
            // new roll.
            ++this.additionalInfo_1;
            DigMark.isFound = true;
            this.spriteObject.SetSprite("treasure_act");
            AudioManager.I.PlaySound(AudioClipId.DigMarkFound, 0f);
            return;
          }
          this.DestroyMark();
        }
      }
      else
        this.ShowTreasure();
    }

    private void ShowTreasure()
    {
      DigMark.isFound = true;
      // The treasure spawns offset from the mark and takes over its path point. The collider is
      // then disabled so this mark can no longer be clicked for work.
      Obstacle treasure = Object.Instantiate<GameObject>(this.treasurePrefab, this.transform.position + new Vector3(30f, 50f, -50f), Quaternion.identity).GetComponent<Obstacle>();
      treasure.transform.localScale *= 0.7f;
      treasure.Init(ObjectType.Obst_Trouvaille);
      treasure.ObjectPathPoint = this.ObjectPathPoint;
      this.GetComponent<MeshCollider>().enabled = false;
      this.spriteObject.SetSprite("treasure_dis");
    }

    private void DestroyMark()
    {
      AudioManager.I.PlaySound(AudioClipId.DigMarkEmpty, 0f);
      Object.Destroy(this.gameObject);
    }
  }
}
