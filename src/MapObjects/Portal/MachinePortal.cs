/*
 * Moves the player's house to this portal and the wizard to the nearest wizard point. Every portal
 * joins a static list in Init and subscribes to House.OnHouseInited. Each house init therefore
 * makes every portal, after a short real-time delay, push back the portal nearest that house and
 * record it as current. InitTeleport waits until both houses have all their workers home;
 * TeleportInProgress then plays sound and effects, waits a second and calls Teleport. Teleport
 * moves the objects, swaps which portal is pushed back, raises OnTeleportingFinished and removes
 * the queued teleport action. Removing that action from the queue triggers CancelTeleport, which
 * stops whichever routine waitQueue holds.
 */
using System.Collections;
using System.Collections.Generic;
using DDay;
using UnityEngine;

namespace TimeManagerEngine
{
    public class MachinePortal : BaseBuilding
    {
        public static System.Action<int> OnTeleportingFinished;
        /// <summary>
        /// Shared by all portals; true from the start of TeleportInProgress until one second after
        /// Teleport, or until a cancel.
        /// </summary>
        public static bool isTeleporting = false;
        private static List<MachinePortal> portals = new List<MachinePortal>();
        /// <summary>
        /// Reset to the same value by every Init and added to the house's new position in Teleport.
        /// </summary>
        public static Vector3 offsetBasePosition { get; private set; }
        [HideInInspector]
        public bool isActivated = true;
        /// <summary>
        /// The portal currently pushed back. Teleport brings it forward before replacing it with
        /// this one.
        /// </summary>
        public static MachinePortal currentPortal = null;

        Coroutine waitQueue;

        /// <summary>
        /// Rescans WizardPortalPoint.points on every read and gives null when there are none.
        /// </summary>
        public WizardPortalPoint NearestWizardPoint
        {
            get
            {
                return FindNearestWizardPoint();
            }
        }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.SetSprite("machine_port");
            offsetBasePosition = new Vector3(-20f, 81f, 0f);
            // These subscriptions and the list entry are undone in OnDisable.
            House.OnHouseInited += CheckForStartPosition;
            portals.Add(this);
            ActionsQueueManager.OnTeleportActionRemoved += CancelTeleport;
        }

        private void OnDisable()
        {
            House.OnHouseInited -= CheckForStartPosition;
            ActionsQueueManager.OnTeleportActionRemoved -= CancelTeleport;
            portals.Remove(this);
        }

        /// <summary>
        /// isActivated starts true, so this goes on only after it has been set false.
        /// </summary>
        public void Activate()
        {
            Debug.Log("Activated");
            if (isActivated)
            {
                Debug.LogError("Trying to activate portal, that was already activated");
                return;
            }

            Activate(true);
        }

        private void Activate(bool activateOtherPortal)
        {
            isActivated = true;
        }

        /// <summary>
        /// MoveBack sets local z to 350 and MoveForward sets it to 0; x and y are kept.
        /// </summary>
        public void MoveBack()
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 350);
        }

        public void MoveForward()
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }

        /// <summary>
        /// Waits 0.2 real seconds, ignoring time scale, then picks the portal closest to the house;
        /// because the comparison is strict, the first one wins a tie.
        /// </summary>
        IEnumerator WaitForObjectsInited(House house)
        {
            yield return new WaitForSecondsRealtime(0.2f);
            var distance = float.MaxValue;
            MachinePortal selectedPortal = null;
            foreach (var port in portals)
            {
                var newDist = Vector3.Distance(port.transform.position, house.transform.position);
                if (newDist < distance)
                {
                    distance = newDist;
                    selectedPortal = port;
                }
            }
            selectedPortal.MoveBack();
            currentPortal = selectedPortal;
        }

        private void CheckForStartPosition(House house)
        {
            StartCoroutine(WaitForObjectsInited(house));
        }

        private WizardPortalPoint FindNearestWizardPoint()
        {
            var distance = float.MaxValue;
            WizardPortalPoint selectedPassingPoint = null;
            foreach (var point in WizardPortalPoint.points)
            {
                float newDist = Vector3.Distance(transform.position, point.transform.position);
                if (newDist < distance)
                {
                    distance = newDist;
                    selectedPassingPoint = point;
                }
            }
            return selectedPassingPoint;
        }

        /// <summary>
        /// Has effect only while waitQueue is set. TeleportInProgress clears it just before
        /// Teleport, after which a cancel no longer stops the move.
        /// </summary>
        public void CancelTeleport()
        {
            if (waitQueue != null)
            {
                StopCoroutine(waitQueue);
                isTeleporting = false;
            }
        }

        /// <summary>
        /// Waits are scaled: 1 s of effects before the move and 1 s after it before the flag
        /// clears.
        /// </summary>
        public IEnumerator TeleportInProgress(House petHouse, House wizardHouse)
        {
            isTeleporting = true;
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.TimeMachinePortal);
            CreateEffect(transform.position, petHouse.transform.position);
            yield return new WaitForSeconds(1f);
            waitQueue = null;
            Teleport(petHouse, wizardHouse);
            yield return new WaitForSeconds(1);
            isTeleporting = false;
        }

        public void InitTeleport(House petHouse, House wizardHouse) 
        {
            waitQueue = StartCoroutine(WaitTeleporting(petHouse, wizardHouse));
        }

        private IEnumerator WaitTeleporting(House petHouse, House wizardHouse)
        {
            // a frame first: InitTeleport keeps this routine, then the teleport's own takes its place
            yield return null;
            // Polls each frame until both houses have every worker home. waitQueue then points to
            // TeleportInProgress, so a cancel stops that routine instead.
            while (!petHouse.isAllWorkersAtHouse || !wizardHouse.isAllWorkersAtHouse)
                yield return null;

            waitQueue = StartCoroutine(TeleportInProgress(petHouse, wizardHouse));

            yield return null;
        }

        /// <summary>
        /// The petHouse argument is replaced by the last house in housesList with IsHouse set; if
        /// none qualify, the argument stays. The house keeps its z and takes this portal's x and y
        /// plus the offset; for example, a portal at (100, 200) gives (80, 281). A Wizard object
        /// and a wizard point must both exist.
        /// </summary>
        private void Teleport(House petHouse, House wizardHouse)
        {
            foreach (var house in ObjectsManager.I.housesList)
            {
                if (house.IsHouse)
                    petHouse = house;
               
            }
            var petNewHousePos = new Vector3(transform.position.x, transform.position.y, petHouse.transform.position.z);

            var wizard = FindObjectOfType<Wizard>();

            var point = NearestWizardPoint;

            petHouse.transform.position = petNewHousePos + offsetBasePosition;
            wizard.transform.position = point.transform.position;

            MoveBack();

            petHouse.ObjectPathPoint = ObjectPathPoint;

            wizard.ObjectPathPoint = point.ObjectPathPoint;

            wizardHouse.ObjectPathPoint = point.ObjectPathPoint;
            wizardHouse.transform.position = point.transform.position;
            foreach (var work in petHouse.workers)
                work.transform.position = petHouse.transform.position;
            if(currentPortal != null)
                currentPortal.MoveForward();
            currentPortal = this;
            OnTeleportingFinished?.Invoke(ObjectID);
            // waitQueue was cleared before Teleport, so if this removal triggers CancelTeleport,
            // the running routine is left alone.
            wqLocalSingletonBehaviour<ActionsQueueManager>.I.RemoveAction(ActionType.Act_Obj_Teleport_Base, this);
        }

        private void CreateEffect(Vector3 pointA, Vector3 pointB)
        {
            // Both effects are placed at z 50, whatever the depth of the two points.
            pointA = new Vector3(pointA.x, pointA.y, 50);
            pointB = new Vector3(pointB.x, pointB.y, 50);
            Instantiate(ObjectsManager.I.prefab_blackHole, pointA, Quaternion.identity);
            Instantiate(ObjectsManager.I.prefab_blackHole, pointB, Quaternion.identity);
        }
    }
}
