/*
 * Tutorial step about gremlins. Launch hides the arrow and the tip, lifts the UI blocker and
 * unpauses the TimerPanel if there is one. When EnemyManager reports the first new gremlin, the
 * blocker turns back on, the tip is shown and the arrow is attached to that gremlin. Clicking the
 * tip, or the destruction of a gremlin, advances the tutorial. The creation handler unsubscribes
 * itself, and a flag tells OnDisable whether that still needs to be done.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class TutorialImplementation12 : TutorialImplementation
    {
        private bool gremlinWasCreatedHandlerCalled;

        [SerializeField]
        private Transform arrow;

        [SerializeField]
        private Transform tip;

        void OnEnable()
        {
            this.gremlinWasCreatedHandlerCalled = false;
            wqLocalSingletonBehaviour<EnemyManager>.I.gremlinWasCreated_event += this.GremlinWasCreated_handler;
            wqLocalSingletonBehaviour<EnemyManager>.I.gremlinWasDestroied_event += this.Next;
        }

        void OnDisable()
        {
            // Removes the creation handler only if it has not already removed itself and the
            // EnemyManager singleton is still initialised.
            if (!this.gremlinWasCreatedHandlerCalled && wqLocalSingletonBehaviour<EnemyManager>.Inited)
            {
                wqLocalSingletonBehaviour<EnemyManager>.I.gremlinWasCreated_event -= this.GremlinWasCreated_handler;
            }

            if (wqLocalSingletonBehaviour<EnemyManager>.Inited)
            {
                wqLocalSingletonBehaviour<EnemyManager>.I.gremlinWasDestroied_event -= this.Next;
            }
        }

        public override void Launch()
        {
            base.Launch();

            this.arrow.gameObject.SetActive(false);
            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);

            this.tip.gameObject.SetActive(false);

            var timerPanel = FindObjectOfType<TimerPanel>();
            if(timerPanel)
            {
                timerPanel.PauseTimer = false;
            }
        }

        private void GremlinWasCreated_handler(Gremlin gremlin)
        {
            this.gremlinWasCreatedHandlerCalled = true;

            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(true);

            wqLocalSingletonBehaviour<EnemyManager>.I.gremlinWasCreated_event -= this.GremlinWasCreated_handler;

            this.arrow.gameObject.SetActive(true);

            this.tip.gameObject.SetActive(true);

            // Parenting to the gremlin makes the arrow follow it, and the offset puts it 200 units
            // up and 90 units along the gremlin's local z axis.
            this.arrow.parent = gremlin.transform;
            this.arrow.localPosition = new Vector3(0f, 200f, 90f);
        }

        private void OnTip_clicked(tk2dUIItem btn)
        {
            // Moves the arrow back under the tip before advancing, so it no longer follows the
            // gremlin.
            this.arrow.parent = this.tip.transform;
            this.ObjButton_Clicked(btn);
            this.Next();
        }
    }
}
