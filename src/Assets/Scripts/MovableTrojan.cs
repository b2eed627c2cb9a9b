/*
 * Sets the moving horse off: its own animator plays Move while the children's animator plays Run.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class MovableTrojan : MonoBehaviour
  {
    [SerializeField]
    private Animator myAnimator;
    [SerializeField]
    private Animator childrenAnimator;

    public void Move()
    {
      this.myAnimator.Play("Move");
      this.childrenAnimator.Play("Run");
    }
  }
}
