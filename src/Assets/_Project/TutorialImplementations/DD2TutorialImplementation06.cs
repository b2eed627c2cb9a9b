/*
 * Tutorial variant that sets the movement-speed boost's remaining cooldown to 0.1 in Awake. It
 * then polls each frame and advances one step the first time MovementSpeedCoeff differs from 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class DD2TutorialImplementation06 : DD2TutorialImplementation
  {
    private bool firstStep = true;

    protected override void Awake()
    {
      base.Awake();
      BoostsManager.I.boosts[BoostsManager.BoostType.MovementSpeed].RemainingCooldownTime = 0.1f;
    }

    private void Update()
    {
      if (!this.firstStep || BoostsManager.I.MovementSpeedCoeff == 1f)
        return;
      this.HideCurrent();
      this.Next();
      this.firstStep = false;
    }
  }
}
