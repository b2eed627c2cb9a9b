/*
 * Sets the movement speed boost's remaining cooldown to 0.1 in Awake. Update then checks each
 * frame until MovementSpeedCoeff differs from 1, and at that point hides the current step and
 * advances once.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation06 : TutorialImplementation
    {
        #region mono

        protected override void Awake()
        {
            base.Awake();
            wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.MovementSpeed].RemainingCooldownTime = 0.1f;
        }

        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
        }

        private bool firstStep = true;

        private void Update()
        {
            if (firstStep)
                if (wqLocalSingletonBehaviour<BoostsManager>.I.MovementSpeedCoeff != 1f)
                {
                    HideCurrent();

                    Next();
                    // firstStep stops Update from advancing again while the coefficient stays
                    // changed.
                    firstStep = false;
                }
        }

        #endregion mono
    }
}
