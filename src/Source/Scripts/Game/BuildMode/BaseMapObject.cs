/*
 * Manages map objects that units work at. Workers are sent to free WorkPoints. WorkerArrived
 * counts arrivals and, once neededWorkers have arrived (or for catapulted objects at once), starts
 * the work animation, the loop effect, ObjectsManager's start handling and a floating work panel.
 * When the animation ends, each assigned worker is flagged to stop. WorkFinished then frees its
 * point, and the last arrived worker triggers completion cleanup. Hovering shows an info panel
 * after a short delay. A static list shared by all instances keeps open work panels from
 * overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class BaseMapObject : BaseObject
    {
        [Header("BaseMapObject Fields")]

        public Transform workPointParent;   //точка, родительская по отношению к точкам, где будут работать рабочие
        public List<WorkPoint> workPoints;  //позиции относительно workPointParent, где будут работать рабочие
        /// <summary>
        /// Editor-facing scale for workPointParent; OnValidate applies it.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 2.0f)]
        private float workpointsSize = 1f;
        /// <summary>
        /// The scale last applied, so OnValidate can skip rescaling when the slider has not moved.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float currentWorkPointsSize = 1f;
        [HideInInspector]
        public bool showWorkPoints;

        public BuildingAnimation workAnim;      //класс анимации, которая играется при зажатом действии у объекта
        public BuildingAnimationAnimator workAnimator;

        /// <summary>
        /// Set while hovered; UpdateInfoPanel turns it into a shown panel after showInfoDelay
        /// seconds.
        /// </summary>
        protected bool isNeedShowInfo;
        protected bool isInfoShowed;
        protected float currShowInfoDelay;
        protected float showInfoDelay = 0.5f;

        private WorkPanel currWorkPanel;
        /// <summary>
        /// Work points whose workers have arrived for the current job; used to centre the work
        /// panel, and cleared on completion.
        /// </summary>
        private List<WorkPoint> arrivedPoints = new List<WorkPoint>();
        /// <summary>
        /// Shared by every instance so CheckPanelsIntersection can compare panels of different
        /// objects.
        /// </summary>
        private static List<WorkPanel> workPanels = new List<WorkPanel>();
        
        private bool m_IsInTaskQueue;
        
        private tk2dCamera _camera;
        /// <summary>
        /// Number of arrivals required before work starts; WorkFinished resets it to 0.
        /// </summary>
        public int neededWorkers { get; set; }
        private bool highlightIsInProgress;
        protected Vector3 effectPos = Vector3.zero;
        protected EffectBase effect;
        
        public event Action workFinished_event;
        
        public bool IsInTaskQueue => m_IsInTaskQueue;
        
        public bool IsAllWorkersArrived
        { 
            // With neededWorkers at 0 this is always false. For example, with neededWorkers 2 and
            // one arrived point it stays false until the second worker arrives.
            get { return neededWorkers != 0 && (workPoints.Count(a => a.isWorkerArrived) == neededWorkers); }
        }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            
            // Unity's overloaded == treats destroyed panels as null, so this drops panels that
            // were destroyed elsewhere.
            workPanels.RemoveAll(panel => panel == null);
            _camera = FindObjectOfType<tk2dCamera>();
        }

        [ExecuteInEditMode]
        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            // Blue marks the parent of the first point; green marks each point.
            if (showWorkPoints && workPoints.Count > 0 && workPoints[0].visualPoint != null)
            {
                Color save = Gizmos.color;
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(workPoints[0].visualPoint.parent.position, 10f);
                Gizmos.color = Color.green;
                for (int i = 0; i < workPoints.Count; i++)
                {
                    Gizmos.DrawSphere(workPoints[i].visualPoint.position, 10f);
                }
            }
        }
        
        private void OnValidate()
        {
            // Takes the parent of the first point when none is assigned.
            if(workPointParent == null && workPoints.Count > 0 && workPoints[0] != null && workPoints[0].visualPoint != null)
                workPointParent = workPoints[0].visualPoint.parent;
            
            if (workPointParent)
            {
                if (Mathf.Approximately(currentWorkPointsSize, workpointsSize))
                    return;
                
                currentWorkPointsSize = workPointParent.localScale.x;
                // Scaling the parent moves every work point with it, so spacing grows or shrinks
                // uniformly.
                workPointParent.localScale = Vector3.one * workpointsSize;
                currentWorkPointsSize = workpointsSize;
            }
        }

        private void OnEnable()
        {
            // Paired with OnDisable so handlers do not pile up across enable cycles.
            uiItem.OnClick += HandleOnClick;
	        uiItem.OnHoverOver += HandleOnHoverOver;
	        uiItem.OnHoverOut += HandleOnHoverOut;
        }

        private void OnDisable()
        {
            uiItem.OnClick -= HandleOnClick;
	        uiItem.OnHoverOver -= HandleOnHoverOver;
	        uiItem.OnHoverOut -= HandleOnHoverOut;
        }
        
        protected virtual void Update()
        {
            UpdateInfoPanel();
        }

        private void HandleOnClick()
        {
            GameLogicManager.I.SelectObject(this);

            // Clicking cancels any pending hover panel.
            isNeedShowInfo = false;
            
            // Each click flips queue membership: select once to add, again to remove.
            m_IsInTaskQueue = !m_IsInTaskQueue;
        }

        private void HandleOnHoverOver()
        {
            currShowInfoDelay = 0;
            isNeedShowInfo = true;
        }

        private void HandleOnHoverOut()
        {
            isNeedShowInfo = false;
        }

        private void UpdateInfoPanel()
        {
            // The delay only builds up while the object is neither queued nor in progress in
            // ActionsQueueManager and the panel manager allows it.
            if (isNeedShowInfo && !isInfoShowed && ActionPanelsManager.I.IsCanShowInfo(this) && !ActionsQueueManager.I.actionsQueue.Any(x => x.target.Equals(this)) && !ActionsQueueManager.I.actionsInProgress.Any(x => x.target.Equals(this)))
            {
                // Counts game time, so the 0.5 s wait follows AppTimer.
                currShowInfoDelay += AppTimer.I.gameDTime;
                if (currShowInfoDelay >= showInfoDelay)
                {
                    // The hall shows its own panel instead of the shared info panel.
                    if (ObjectType == ObjectType.Obj_Hall)
                        (this as Hall).ShowInfoPanel();
                    else
                        InfoPanelManager.I.ShowInfoPanel(this);
                    
                    isInfoShowed = true;
                }
            }
            else if(!isNeedShowInfo && isInfoShowed)
            {
                HideInfoPanel();
            }
        }

        private void HideInfoPanel()
        {
            if (ObjectType == ObjectType.Obj_Hall)
                (this as Hall).HideInfoPanel();
            else
                InfoPanelManager.I.HideInfoPanel();
            
            // Both flags are cleared, so the panel needs a fresh hover to reappear.
            isInfoShowed = false;
            isNeedShowInfo = false;
        }

        private void CheckPanelsIntersection()
        {
            if(workPanels.Count < 2)
                return;
            
            // Only neighbours in list order are compared, not every pair.
            for(int i = 0; i < workPanels.Count - 1; i++)
            {
                var dist = Vector3.Distance(workPanels[i].transform.position, workPanels[i+1].transform.position);
                if (dist <= 200f)
                {
                    // Compares absolute y values. Panels closer than 200 units whose gap is at
                    // most 50 get pushed apart.
                    var dif = Mathf.Abs(Mathf.Abs(workPanels[i].transform.position.y) -  Mathf.Abs(workPanels[i+1].transform.position.y));
                    if (dif > 50f) continue;
                    // The higher panel (or the first on a tie) moves up by gap plus 10. For
                    // example, y 100 and 80 gives a gap of 20, so the first panel moves to 130.
                    if (workPanels[i].transform.position.y >= workPanels[i+1].transform.position.y)
                        workPanels[i].transform.position += new Vector3(0, dif + 10f, 0);
                    else
                        workPanels[i+1].transform.position += new Vector3(0, dif + 10f, 0);
                }
            }
        }

        public void WorkerArrived(Unit worker)
        {
            worker.workPoint.isWorkerArrived = true;

            // Tells the worker the work has a finite animation; repeatCount -1 is excluded.
            worker.objectToWorkHaveAnimation = worker.currentAction == ActionType.Act_Obj_Work && workAnim != null && workAnim.repeatCount != -1;
            
            // The animator takes priority over workAnim. Either one starts only when the last
            // needed worker arrives, and it subscribes so the finish stops the workers.
            if (workAnimator != null && worker.currentAction == ActionType.Act_Obj_Work)
            {
                if (IsAllWorkersArrived || IsCatapultedObjects)
                {
                    workAnimator.Play();
                    workAnimator.event_finished += OnWorkAnimFinished;
                }
            }
            else if (workAnim != null && worker.currentAction == ActionType.Act_Obj_Work)
            {
                if (IsAllWorkersArrived || IsCatapultedObjects)
                {
                    workAnim.Play();
                    workAnim.event_finished += OnWorkAnimFinished;
                }
            }
                

            // Added after the animation check but before the panel, so CenterOfPoints always sees
            // at least this point.
            arrivedPoints.Add(worker.workPoint);

            if (IsAllWorkersArrived || IsCatapultedObjects)
            {
                ObjectsManager.I.HandleWorkStarted(this, currentAction_passive);
                // Catapulted objects get no loop effect.
                if (!IsCatapultedObjects)
                {
                    Create_StartWorkEffect();
                }
                
                // Short actions of one second or less, and firemen, get no floating panel.
                if (GameConsts.GetActionTime(worker.currentAction) > 1f && worker.unitType != ResourceType.Res_Fireman)
                {
                    // The panel sits above the average position of arrived workers, raised 80
                    // units past the manager offset, on the panel container's depth.
                    Vector3 pos = CenterOfPoints(arrivedPoints);
                    pos += ActionPanelsManager.I.PanelOffset + new Vector3(0, 80f, 0);
                    pos.z = ActionPanelsManager.I.panelsContainer.transform.position.z;
                    
                    if (_camera == null)
                    {
                        _camera = FindObjectOfType<tk2dCamera>();
                    }
                    
                    var aspect = _camera.TargetResolution.x / _camera.TargetResolution.y;
                    if (aspect > 1.76 && aspect < 1.78 && _camera != null)
                    {                        
                        // Keeps the panel on screen. x stays within half the native width, and y
                        // stays within half the height minus 200; a height of 1080 gives -340 to
                        // 340.
                        pos.x = Mathf.Clamp(pos.x, (-_camera.NativeResolution.x / 2f), (_camera.NativeResolution.x / 2f));
                        pos.y = Mathf.Clamp(pos.y, (-_camera.NativeResolution.y / 2f + 200), (_camera.NativeResolution.y / 2f - 200));
                    }
                    else
                    {
                        pos.x = Mathf.Clamp(pos.x, (-_camera.NativeResolution.x / 2f), (_camera.NativeResolution.x / 2f));
                        pos.y = Mathf.Clamp(pos.y, (-_camera.NativeResolution.y / 2f + 200), (_camera.NativeResolution.y / 2f - 200));
                    }
                    
                    // Reuses this object's panel across jobs; only new panels enter the shared
                    // list.
                    if (currWorkPanel == null)
                    {
                        currWorkPanel = Instantiate(ActionPanelsManager.I.workPanel, pos, Quaternion.identity).GetComponent<WorkPanel>();
                        workPanels.Add(currWorkPanel);
                    }
                    else
                    {
                        currWorkPanel.transform.position = pos;
                        currWorkPanel.gameObject.SetActive(true);
                    }

                    worker.currWorkPanel = currWorkPanel;

                    currWorkPanel.gameObject.SetActive(true);
                    CheckPanelsIntersection();
                }
            }
        }

        protected virtual void OnWorkAnimFinished(BuildingAnimationAnimator obj)
        {
            // Every assigned worker, arrived or not, is told to stop.
            workPoints.Where(a => a.CurrentWorker != null).Do(a => a.CurrentWorker.needToStopWork = true);
            // Unsubscribing here prevents a later Play from firing this handler twice.
            workAnimator.event_finished -= OnWorkAnimFinished;
        }
        
        protected virtual void OnWorkAnimFinished(BuildingAnimation obj)
        {
            workPoints.Where(a => a.CurrentWorker != null).Do(a => a.CurrentWorker.needToStopWork = true);
            workAnim.event_finished -= OnWorkAnimFinished;
        }

        public virtual void WorkFinished(Unit worker, ActionType action)
        {
            // && binds tighter than ||, so catapulted objects always complete. Other objects
            // complete only when the caller is the sole assigned, arrived worker; its point is
            // freed afterwards, so the count still includes it.
            if (workPoints.Count(a => a.CurrentWorker != null && a.isWorkerArrived) == 1 &&
                workPoints.FirstOrDefault(a => a.CurrentWorker != null && a.isWorkerArrived).CurrentWorker == worker ||
                IsCatapultedObjects)
            {
                neededWorkers = 0;
                
                if (IsCatapultedObjects)
                    Catapult.FindCatapult(this).DowngradeHP();
                
                ObjectsManager.I.HandleWorkFinished(this, action);
                
                // Re-enables clicking on the object.
                uiItem.enabled = true;
                
                Create_EndWorkEffect();
                
                //hide work panel
                if (currWorkPanel != null)
                {
                    currWorkPanel.gameObject.SetActive(false);
                    workPanels.Remove(currWorkPanel);
                    Destroy(currWorkPanel.gameObject);
                    currWorkPanel = null;
                }

                arrivedPoints.Clear();
            }
            // The CurrentWorker setter also clears isWorkerArrived, so this point stops counting
            // towards IsAllWorkersArrived.
            worker.workPoint.CurrentWorker = null;

            if (isInfoShowed)
            {
                HideInfoPanel();
            }

            // Raised for every finishing worker, not only on completion.
            if (workFinished_event != null)
                workFinished_event();
        }

        /// <summary>
        /// Only removes the work panel; arrival flags and arrivedPoints are left as they are.
        /// </summary>
        public void WorkCanseled()
        {
            if (currWorkPanel != null)
            {
                currWorkPanel.gameObject.SetActive(false);
                workPanels.Remove(currWorkPanel);
                Destroy(currWorkPanel.gameObject);
                currWorkPanel = null;
            }
        }

        public override WorkPoint GetClosestFreeWorkPoint(Vector3 workerPosition, ResourceType unitType = ResourceType.Res_Worker)
        {
            // Squared distance keeps the same order as true distance without a square root.
            // Returns null when no point is free.
            return workPoints.SortBy((a, b) => Vector3.SqrMagnitude(a.visualPoint.position - workerPosition).CompareTo(Vector3.SqrMagnitude(b.visualPoint.position - workerPosition)) < 0)
                .FirstOrDefault(a => a.IsFree);
        }

        private Vector3 CenterOfPoints(List<WorkPoint> points)
        {
            Vector3 pos = Vector3.zero;
            float count = 0f;
            foreach (WorkPoint point in points)
            {
                pos += point.visualPoint.transform.position;
                count += 1f;
            }
            // Plain average of the point positions; count is a float so the division is
            // componentwise.
            return pos / count;
        }

        public void SmoothHighlight(float deltaScale = 0.5f, float time = 0.5f)
        {
            // Prevents overlapping coroutines from compounding scale changes.
            if(highlightIsInProgress)
                return;
            
            StartCoroutine(coroutine_SmoothHighlight(deltaScale, time));
        }

        private IEnumerator coroutine_SmoothHighlight(float deltaScale, float time)
        {
            highlightIsInProgress = true;
            Vector3 startScale = transform.localScale;
            float deltaTime_oneTick = 0.01f;
            // With the defaults, 0.5 s gives 50 ticks of 0.01 scale each. The object grows for
            // ticks 1-24, peaking at +0.24, then shrinks.
            int totalTicksCount = (int)(time / deltaTime_oneTick);
            Vector3 deltaScale_oneTick = new Vector3(deltaScale / totalTicksCount, deltaScale / totalTicksCount, deltaScale / totalTicksCount);
            int passedTicksCount = 0;
            while (passedTicksCount < totalTicksCount)
            {
                passedTicksCount++;
                
                if (passedTicksCount < totalTicksCount / 2)
                    transform.localScale += deltaScale_oneTick;
                else
                    transform.localScale -= deltaScale_oneTick;
                
                // Each wait lasts at least one frame, so the effect can run longer than the time
                // argument.
                yield return new WaitForSeconds(deltaTime_oneTick);
            }
            
            // Restores the exact starting scale, because the shrink phase runs two ticks longer
            // than the growth phase.
            transform.localScale = startScale;
            highlightIsInProgress = false;
        }

        private void Create_StartWorkEffect()
        {
            // Castles keep any earlier effect reference untouched.
            if(ObjectType == ObjectType.Obj_Castle)
                return;
            
            effect = null;

            if (ObjectType == ObjectType.Obj_MagicTree || ObjectType == ObjectType.Obj_GardenTree || ObjectType == ObjectType.Obj_DeadTree)
                return;
            
            // The looping effect plays for builds, upgrades, and removal of bridge, stone, pit or
            // wood obstacles.
            if (currentAction_passive == ActionType.Act_Obj_Build ||
                currentAction_passive == ActionType.Act_Obj_Upgrade ||
                (currentAction_passive == ActionType.Act_Obst_Remove && (ObjectType >= ObjectType.Obst_Bridge01 && ObjectType <= ObjectType.Obst_Bridge04 ||
                                                                         GameConsts.IsObst_Stone(ObjectType) || GameConsts.IsObst_Pit(ObjectType) ||GameConsts.IsObst_Wood(ObjectType))))
            {
                effectPos = transform.position;
                // Offset 40 units on z from the object.
                effectPos.z -= 40;
                effect = EffectManager.I.CreateEffect(EffectType.kEffect_BuildingLoop, effectPos);
            }
        }
        
        private void Create_EndWorkEffect()
        {
            // Without a loop effect from the start of work, no end effect is shown.
            if(effect == null)
                return;

            if(ObjectType == ObjectType.Obj_Castle)
                return;
            
            effect.Stop();
            effect = null;
            
            effectPos = transform.position;
            effectPos.z -= 40;
            
            // Builds and obstacle removals get the end burst; upgrades get only the level-up
            // effect below.
            if (currentAction_passive == ActionType.Act_Obj_Build ||
                (currentAction_passive == ActionType.Act_Obst_Remove && (ObjectType >= ObjectType.Obst_Bridge01 && ObjectType <= ObjectType.Obst_Bridge04 ||
                                                                         GameConsts.IsObst_Stone(ObjectType) || GameConsts.IsObst_Pit(ObjectType) || GameConsts.IsObst_Wood(ObjectType))))
            {
	            EffectManager.I.CreateEffect(EffectType.kEffect_BuildingEnd, effectPos);

	            // For a linked portal the burst also plays at the paired portal.
	            if (GameConsts.IsPortal(ObjectType) && (this as Portal) && (this as Portal).otherPortal)
	            {
		            Vector3 otherPortalPosition = (this as Portal).otherPortal.transform.position;
		            EffectManager.I.CreateEffect(EffectType.kEffect_BuildingEnd, otherPortalPosition);
	            }
            }
            
            if (currentAction_passive == ActionType.Act_Obj_Upgrade)
                EffectManager.I.CreateEffect(EffectType.kEffect_BuildingLevelUp, effectPos);
            
        }
    }
    
    [Serializable]
    public class WorkPoint
    {
        public Transform visualPoint;
        private Unit currentWorker;
        public bool isWorkerArrived;

        public Unit CurrentWorker
        {
            get { return currentWorker; }
            set
            {
                // Clearing the worker also clears the arrival flag, so the point cannot count as
                // arrived while empty.
                currentWorker = value;
                
                if(currentWorker == null)
                    isWorkerArrived = false;
            }
        }

        /// <summary>
        /// Depends only on assignment, so a point is taken from the moment a worker is assigned,
        /// before arrival.
        /// </summary>
        public bool IsFree => currentWorker == null;
    }
}
