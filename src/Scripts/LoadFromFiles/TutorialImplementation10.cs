/*
 * Tutorial step that, when the hall button is clicked, finds the Hall behind the button by
 * raycasting, hides the current hint and releases the UI blocker. It then waits for that hall's
 * workFinished_event before advancing. A flag tracks the subscription, so OnDisable can remove it
 * if the step is disabled before the work finishes.
 */
using UnityEngine;


namespace TimeManagerEngine
{
    public class TutorialImplementation10 : TutorialImplementation
    {
        private Hall cachedHall;
        private bool workFinishedEventAssociated;

        void Start()
        {
            this.workFinishedEventAssociated = false;
        }

        void OnDisable()
        {
            if (this.cachedHall != null && this.workFinishedEventAssociated)
            {
                this.workFinishedEventAssociated = false;
                this.cachedHall.workFinished_event -= this.WorkFinished_handler;
            }
        }

        private void OnHallBtn_clicked(tk2dUIItem btn)
        {
            // Casts from the button along its forward axis for up to 1000 units and stops at the
            // first hit that carries a Hall component.
            RaycastHit[] hits = Physics.RaycastAll(btn.transform.position, btn.transform.forward, 1000f);
            for (int i = 0, count = hits.Length; i < count; i++)
            {
                this.cachedHall = hits[i].collider.GetComponent<Hall>();

                if (cachedHall != null)
                {
                    break;
                }
            }

            this.ObjButton_Clicked(btn);
            this.HideCurrent();

            this.workFinishedEventAssociated = true;
            this.cachedHall.workFinished_event += this.WorkFinished_handler;
            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);
        }

        private void WorkFinished_handler()
        {
            this.workFinishedEventAssociated = false;
            // Unsubscribes before calling Next, so each click advances the tutorial only once.
            this.cachedHall.workFinished_event -= this.WorkFinished_handler; 
            this.Next();
        }

    }
}
