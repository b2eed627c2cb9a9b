/*
 * Forwards the animation event OnWorkEnd to the assigned Catapult.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class CatapultAnimationEvents : MonoBehaviour
  {
    public Catapult target;

    public void OnWorkEnd() => this.target.OnWorkEnd();
  }
}
