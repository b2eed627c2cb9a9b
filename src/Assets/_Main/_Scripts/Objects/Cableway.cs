/*
 * Pairs cableway stations and, once a pair is restored, runs a cabin back and forth between them
 * that carries waiting units across. Stations pair up in Init through a static list of unmatched
 * stations: two stations with the same additionalInfo_1 become each other's otherPortal. Restore
 * is called on one station, which draws the rope to its partner and runs the cabin coroutine.
 * Units handed to a station are paused, hidden and queued on the opposite station, then released
 * at the far end when the cabin reaches it.
 */
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Cableway : BaseBuilding
    {

        [HideInInspector]
        public bool isActivated;
        public GameObject Cabin;
        public LineRenderer Rope;
        public Transform LeftStationRopeStart;
        public Transform RightStationRopeFinish;
        public Transform CabinLeftStation;
        public Transform CabinRightStation;
        /// <summary>
        /// Units entering this station, waiting to ride to the partner; filled by the partner's
        /// HandleMoveableObjectEnteredOtherPortal and emptied when the running cabin reaches the
        /// partner's end.
        /// </summary>
        private List<BaseMoveableObject> unitsWaiting = new List<BaseMoveableObject>();
        /// <summary>
        /// Current cabin direction; true means heading for the partner's CabinRightStation.
        /// </summary>
        private bool toRight = true;
        [SerializeField]
        public float speed = 5f;
        private Vector3 dir = Vector3.zero;

        private Cableway otherPortal;
        /// <summary>
        /// Static, so one list is shared by every Cableway; it is null whenever no station is
        /// waiting for a partner.
        /// </summary>
        private static List<Cableway> portalsHaventOtherPortal;
        public ParticleSystem sparkleParticles;
        [HideInInspector]
        public bool isRestore;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            // isActivated is false only when additionalInfo_1 is 1, and the same value is also the
            // pairing key in FindOtherPortal.
            isActivated = additionalInfo_1 != 1;
            this.spriteObject.ForceCreateCollider();
            // additionalInfo_2 of 1 marks a destroyed station: it gets the destroyed sprite, and
            // its cabin object and mesh collider are removed.
            if (additionalInfo_2 == 1)
            {
                spriteObject.SetSprite("station_destroy_2");
                Object.Destroy(Cabin);
                Object.Destroy(gameObject.GetComponent<MeshCollider>());
            }

            // Init can run again after pairing; this check keeps an already paired station out of
            // the unmatched list.
            if (otherPortal == null)
            {
                FindOtherPortal();
            }
        }

        /// <summary>
        /// Takes the earliest registered unmatched station with an equal additionalInfo_1, links
        /// both ways, and removes it from the list, which is set to null once it empties; with no
        /// match this station is queued instead. Example: stations A(7), B(3), C(7) initialised in
        /// that order pair A with C and leave B waiting.
        /// </summary>
        private void FindOtherPortal()
        {
            if (portalsHaventOtherPortal != null)
            {
                otherPortal = portalsHaventOtherPortal.FirstOrDefault(x => x.additionalInfo_1.Equals(additionalInfo_1));
                if (otherPortal != null)
                {
                    otherPortal.otherPortal = this;
                    portalsHaventOtherPortal.Remove(otherPortal);
                    if (portalsHaventOtherPortal.Count == 0)
                    {
                        portalsHaventOtherPortal = null;
                    }
                    return;
                }
            }

            if (portalsHaventOtherPortal == null)
            {
                portalsHaventOtherPortal = new List<Cableway>();
            }
            portalsHaventOtherPortal.Add(this);
        }

        /// <summary>
        /// Makes this station the left end: the rope runs from its LeftStationRopeStart to the
        /// partner's RightStationRopeFinish and the cabin starts at its CabinLeftStation. Needs
        /// otherPortal set. Both stations get isRestore so either accepts units.
        /// </summary>
        public void Restore()
        {
            sparkleParticles.Play();
            spriteObject.SetSprite(objectsAtlas, "station_1");
            otherPortal.spriteObject.SetSprite(objectsAtlas, "station_2");
            Rope.SetPosition(0, LeftStationRopeStart.position);
            Rope.SetPosition(1, otherPortal.RightStationRopeFinish.position);
            Rope.enabled = true;
            Cabin.GetComponent<tk2dSprite>().SetSprite("cable_railway");
            Cabin.transform.position = CabinLeftStation.position;
            StartCoroutine(CabinMovement());
            spriteObject.ForceCreateCollider();
            isRestore = true;
            otherPortal.isRestore = true;
        }

        /// <summary>
        /// The unit entered the partner station: it is queued on the partner and, when the cabin
        /// arrives here, moved to this station. Nothing happens until the pair is restored.
        /// </summary>
        public void HandleMoveableObjectEnteredOtherPortal(BaseMoveableObject obj)
        {
            if (!isRestore) return;
            obj.SetPause(true);
            obj.SetVisibleCharacterModel(false);
            otherPortal.unitsWaiting.Add(obj);
            AudioManager.I.PlaySound(AudioClipId.sound_portal);
        }

        private void Teleport (BaseMoveableObject obj)
        {
            // Takes x and y from the partner station but keeps the unit's own z, so its depth is
            // unchanged; it is repositioned before being unpaused.
            obj.transform.position = new Vector3(otherPortal.transform.position.x, otherPortal.transform.position.y, obj.transform.position.z);
            obj.ContinueRunAnimation();
            obj.SetPause(false);
            obj.SetVisibleCharacterModel(true);
        }

        /// <summary>
        /// Loops every frame for as long as the station is active. Each frame the cabin moves speed
        /// times gameTimeScale units toward its current end; with speed 5 and scale 1 that is 5
        /// units a frame, so a 500-unit span takes about 100 frames. Within 10 units of an end the
        /// direction flips and that end's queue is released.
        /// </summary>
        private IEnumerator CabinMovement()
        {
            while (true)
            {
                {
                    if (toRight)
                    {
                        dir = (otherPortal.CabinRightStation.position - Cabin.transform.position).normalized;
                        Cabin.transform.position += dir * speed * AppTimer.I.gameTimeScale;

                        if (Vector3.Distance(Cabin.transform.position, otherPortal.CabinRightStation.position) < 10)
                        {
                            toRight = false;
                            foreach (BaseMoveableObject item in unitsWaiting)
                            {
                                Teleport(item);
                            }
                            unitsWaiting.Clear();
                        }


                    }
                    else
                    {
                        dir = (CabinLeftStation.position - Cabin.transform.position).normalized;
                        Cabin.transform.position += dir * speed * AppTimer.I.gameTimeScale;

                        if (Vector3.Distance(Cabin.transform.position, CabinLeftStation.position) < 10)
                        {
                            toRight = true;
                            // Arrival here releases the partner's queue through the partner's
                            // Teleport, which places those units at this station.
                            foreach (BaseMoveableObject item in otherPortal.unitsWaiting)
                            {
                                otherPortal.Teleport(item);
                            }
                            otherPortal.unitsWaiting.Clear();
                        }
                    }

                }

                yield return null;
            }
        }
    }
}
