/*
 * Links portals in pairs and carries units that enter one portal to its partner. Init picks the
 * disabled sprite, using the snow atlas and sprite when Player.I.snow is 1, and starts the portal
 * inactive when additionalInfo_1 is 1. Activation removes _disabled from the sprite name, plays
 * the work animation and activates the partner. Partners are matched through a static waiting list
 * keyed on both additionalInfo fields.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Portal : BaseBuilding
    {
        /// <summary>
        /// Portals still waiting for a partner; the list is set back to null once emptied.
        /// </summary>
        private static List<Portal> portalsHaventOtherPortal;

        [HideInInspector]
        public bool isActivated = false;
        public Portal otherPortal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.SetSprite("portal_green_disabled");
            if (Player.I.snow == 1)
            {
                    GetComponent<tk2dSprite>().Collection =  GetComponent<DDay.AtlasPicker>().ObjectsAtlasSnow;
                    objectsAtlas  = GetComponent<DDay.AtlasPicker>().ObjectsAtlasSnow;
                    spriteObject.SetSprite("portal_green_disabled_snow");
            }

            isActivated = additionalInfo_1 != 1;
            spriteObject.ForceCreateCollider();
        }

        private void FindOtherPortal()
        {
            if (portalsHaventOtherPortal != null)
            {
                // The first waiting portal with equal additionalInfo_1 and additionalInfo_2
                // becomes the partner on both sides and leaves the list. With no match, this
                // portal joins the list.
                if ((otherPortal = portalsHaventOtherPortal.FirstOrDefault(x => x.additionalInfo_1.Equals(additionalInfo_1) && x.additionalInfo_2.Equals(additionalInfo_2))) != null)
                {
                    otherPortal.otherPortal = this;
                    portalsHaventOtherPortal.Remove(otherPortal);
                    if (portalsHaventOtherPortal.Count == 0)
                        portalsHaventOtherPortal = null;
                    return;
                }
            }
            if (portalsHaventOtherPortal == null)
                portalsHaventOtherPortal = new List<Portal>();

            portalsHaventOtherPortal.Add(this);
        }
        public void Activate()
        {
            if(isActivated)
            {
                return;
            }

            Activate(true);
        }

        /// <summary>
        /// Does nothing until activated. The object goes to this portal's fake work point in x and
        /// y, keeping its z, and both portals play an effect, so otherPortal must be set.
        /// </summary>
        public void HandleMoveableObjectEnteredOtherPortal(BaseMoveableObject obj)
        {
            if(!isActivated)
            {
                return;
            }
            obj.transform.position = new Vector3(fakeWorkPoint.visualPoint.position.x, fakeWorkPoint.visualPoint.position.y, obj.transform.position.z);
            CreateUnitTeleportedEffect();
            otherPortal.CreateUnitTeleportedEffect();
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_portal);
        }

        private void CreateUnitTeleportedEffect()
        {
            // The effect sits 20 units nearer than the portal in z.
            effectPos = this.transform.position;
            effectPos.z -= 20;
            effect = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_FarmGrow, effectPos, null, true);
        }

        /// <summary>
        /// Passing false to the partner keeps it from activating this portal back. A sprite named
        /// portal_green_disabled becomes portal_green, and portal_green_disabled_snow becomes
        /// portal_green_snow.
        /// </summary>
        private void Activate(bool activateOtherPortal)
        {
            isActivated = true;
            spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name.Replace("_disabled", ""));
            spriteObject.ForceCreateCollider();
            if (workAnimator)
            {
                workAnimator.Play();
            }
            if (activateOtherPortal && otherPortal)
            {
                otherPortal.Activate(false);
                if (otherPortal.workAnimator)
                {
                    otherPortal.workAnimator.Play();
                }
            }
        }
    }
}
