/*
 * Tutorial step that advances once, when the movement speed coefficient first differs from 1, and
 * advances again whenever its tutorial button is clicked.
 */
namespace TimeManagerEngine
{
    public class TutorialImplementation07 : TutorialImplementation
    {
        private bool firstStep = true;

        protected override void Awake()
        {
            base.Awake();

            // Sets the movement speed boost's remaining cooldown close to zero, so the boost is
            // almost ready as soon as this step starts.
            wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.MovementSpeed].RemainingCooldownTime = 0.1f;
        }

        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            this.ObjButton_Clicked(btn);
            this.Next();
        }

        void Update()
        {
            // firstStep limits this to one pass, and any coefficient other than 1 is treated as
            // the boost being active.
            if (this.firstStep && wqLocalSingletonBehaviour<BoostsManager>.I.MovementSpeedCoeff != 1f)
            {
                this.HideCurrent();
                this.Next();

                this.firstStep = false;
            }
        }

    }
}
