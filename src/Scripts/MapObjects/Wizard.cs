/*
 * Adapts the unit to a caster whose work ends on an animation event instead of a timer.
 * AnimateWork switches on the open-ended work loop and hooks the work panel's timer event to
 * CastEffectEnded, which sets needToStopWork. WizardAnimationEvents relays animation events to
 * SpawnCastEffect and CastEffectEnded. Before the base completion runs, OnWorkComplete may show a
 * resource icon, activates a catapult and frees a caged fireman. The cast animation speed is set
 * so that the clip fills the action time.
 */
using UnityEngine;
using System.Collections;
using System;

using TimeManagerEngine;

namespace TimeManagerEngine
{
    public class Wizard : Unit
    {
        [SerializeField]
        private GameObject meat;

        [SerializeField]
        private SkinnedMeshRenderer mesh;

        public ParticleSystem effect_cast;
		public AnimationClip castClip;
		
		public tk2dBaseSprite ico_res;
		
		private BaseObject targetObject;

        public void Hide()
        {
            this.mesh.enabled = false;
        }

        public void Show()
        {
            this.mesh.enabled = true;
        }

        #region Standart

        protected override void Start()
		{
			base.Start();

			PlayAnimation(ActionType.Act_None, "idle");

			ico_res.gameObject.SetActive(false);
		}
		
		public override void StartRunToWorkObject(BaseObject objTowork)
		{
			targetObject = objTowork;
			ico_res.gameObject.SetActive(false);

            AudioManager.I.PlaySound(AudioClipId.sound_druid_start_walk);

            base.StartRunToWorkObject(objTowork);
		}
		
		#endregion
		
		#region Work

		/// <summary>
		/// Looks up the reward only to pick the icon and the return flag; the base OnWorkComplete
		/// still rebuilds currReward on its own.
		/// </summary>
		protected override void OnWorkComplete()
		{
            if (meat && meat.activeSelf)
                meat.SetActive(false);

            ResourcesAmount r = GameLogicManager.I.GetReward(currentAction, target);
			if(target.IsResource) AudioManager.I.PlaySound(AudioClipId.sound_resources_picked);
			
			if(r.haveResources) 
			{
				// Shows the sprite of the first nonzero entry from index 0 to 8, and only when the
				// reward has trouvaille.
				for(int i = 0; i <= 8; i++)
				{
					if(r[i] != 0 && r.trouvaille > 0)
					{
						ico_res.SetSprite(((ResourceType)i).ToString().ToLower());
						ico_res.gameObject.SetActive(true);
						break;
					}
				}

				needToReturnHomeAfterWork = true;
			}

			if(target.IsCatapultedObjects)
			{
				Catapult cata = Catapult.FindCatapult(target);
				
				cata.Activate();
			}

            if (target.IsHumanWarrior)
            {
                    //ожидают огненной казни
                    Fireman fireman = target.GetComponentInChildren<Fireman>();
                    if (fireman)
                    {
                        fireman.CageOff();
                    }
            }

            base.OnWorkComplete();
		}
		
		/// <summary>
		/// Must be set before the base coroutine reads it; the base turns it off again for
		/// catapulted objects.
		/// </summary>
		protected override IEnumerator AnimateWork(float duration, Action callback)
		{
			objectToWorkHaveAnimation = true;

			if (currWorkPanel != null)
			{
                currWorkPanel.TimerCallEvent = CastEffectEnded;
			}

			return base.AnimateWork(duration, callback);
		}

		public void SpawnCastEffect()
		{
			ParticleSystem ps = Instantiate(effect_cast.gameObject).GetComponent<ParticleSystem>();

			// The effect is placed 10 units nearer the camera in z than the target, then destroyed
			// after 4 seconds.
			ps.transform.position = target.transform.position + new Vector3(0, 0, -10);

			ps.gameObject.SetActive(true);
			
			ps.Clear();

			ps.Play();
			
			Destroy(ps.gameObject, 4);

			// Death animations of these targets start one second after the cast effect.
			if(target is Sleepyhead)
			{
				Schedule.Action(() => 
				{
					(target as Sleepyhead).PlayDeathAnim();
				}, 1f, true);
			}
			if(target is Troll)
			{
				Schedule.Action(() => 
				{
					(target as Troll).PlayDeathAnim();
				}, 1f, true);
			}
		}

		public void CastEffectEnded()
		{
			needToStopWork = true;
		}
		
		/// <summary>
		/// Speed equals clip length divided by the boosted cast time; for example, a 2 s clip with
		/// a cast time of 8 and a coefficient of 2 gives 2 / 4 = 0.5.
		/// </summary>
		public override float GetAnimationSpeed(int animNameHash)
		{
			if(animNameHash == Animator.StringToHash("Base Layer.druidCast")) 
			{
				float castTime = ObjectsDataManager.I.GetActionTime(target.ObjectType, currentAction);
				castTime /= BoostsManager.I.WorkSpeedCoeff;
				
				return castClip.length / castTime;
			}
			
			return base.GetAnimationSpeed(animNameHash);
		}

		protected override string GetAnimationNameAndEnableObjects(ActionType action, string animName = null) 
		{
			string res = null;

			if(action == ActionType.Act_Obj_Build || 
			   action == ActionType.Act_Obj_Upgrade ||
			   action == ActionType.Act_Obst_Remove) 
			{
				res = "druidCast";
			}
			
			if(action == ActionType.Act_Obj_Return_Pet || 
			   action == ActionType.Act_Obj_Disable_Devastator|| 
			   action == ActionType.Act_Obj_Scan_Mark) 
			{
				res = "druidCast";
			}

            if(action == ActionType.Act_Obj_Disable_Devastator)
            {
                // The devastator sound plays 2.1 seconds into the cast.
                StartCoroutine(PlaySound());
            }

			if(string.IsNullOrEmpty(res)) res = base.GetAnimationNameAndEnableObjects(action, animName);

			return res;
		}
        IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(2.1f);
            AudioManager.I.PlaySound(AudioClipId.Devastator);

        }
        #endregion
    }

}
