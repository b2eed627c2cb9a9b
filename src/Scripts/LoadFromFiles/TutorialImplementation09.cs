/*
 * Tutorial step that advances after the third action-queue button click and again on every dequeue
 * click.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class TutorialImplementation09 : TutorialImplementation
    {
        private int resourcesPicked;

        public void OnActionQueueButton_Clicked(tk2dUIItem btn)
        {
            this.ObjButton_Clicked(btn);

            ++resourcesPicked;

            // Because the test is exact equality, Next runs only on the third click, while later
            // clicks still go through ObjButton_Clicked.
            if (resourcesPicked == 3)
            {
                this.Next();
            }
        }

        public void OnActionDequeuButton_Clicked(tk2dUIItem btn)
        {
            this.ObjButton_Clicked(btn);
            this.Next();

        }

    }
}
