/*
 * Runs the timed power-ups. Each BoostType gets a Boost record that holds its availability,
 * remaining effect time and remaining cooldown. LoadData, through InitBoosts, must run before
 * anything indexes boosts, because the coefficient properties, UseBoost and OffFreeUpgrade look
 * types up directly, and Update does nothing while the dictionary is null. UseBoost starts an
 * effect and sets its timers. Update counts both timers down by the game timer's delta on each
 * unpaused frame, and the two speed coefficients report whether a speed effect is running.
 * FreeUpgrade types act as an on/off switch instead of a timed effect.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TimeManagerEngine
{
    public class BoostsManager : wqLocalSingletonBehaviour<BoostsManager>
    {
        #region Fields

        /// <summary>
        /// Each effect has a plain and a Bonused variant. The two are tracked as separate boosts
        /// with the same timings, and the speed coefficients treat either one as active.
        /// </summary>
        public enum BoostType
        {
            None = 0,
            FreezeTime = 1,
            MovementSpeed = 2,
            WorkSpeed = 3,
            FreeResources = 4,
            FreeUpgrade = 5,
            FreezeTimeBonused = 6,
            MovementSpeedBonused = 7,
            WorkSpeedBonused = 8,
            FreeResourcesBonused = 9,
            FreeUpgradeBonused = 10
        }

        /// <summary>
        /// Static hook raised at the very start of every UseBoost call, before any check, so
        /// listeners also hear about attempts that are then refused. event_boostUsed is raised only
        /// after boost state has changed.
        /// </summary>
        public static Action<BoostType> OnBoosterActivate;

        /// <summary>
        /// Effect length per type, in game-timer units. FreeResources and FreeUpgrade types are 0
        /// because they apply at once or stay on as a switch, so they never run out.
        /// </summary>
        public static readonly Dictionary<BoostType, float> BoostWorkTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 20f },
            { BoostType.MovementSpeed, 30f },
            { BoostType.WorkSpeed, 30f },
            { BoostType.FreeResources, 0f },
            { BoostType.FreeUpgrade, 0f },
            { BoostType.FreezeTimeBonused, 20f },
            { BoostType.MovementSpeedBonused, 30f },
            { BoostType.WorkSpeedBonused, 30f },
            { BoostType.FreeResourcesBonused, 0f },
            { BoostType.FreeUpgradeBonused, 0f },
        };

        /// <summary>
        /// Full cooldown per type. Update sets it again when an effect ends, so the wait counts
        /// from the end of the effect. For example, MovementSpeed runs for 30 while its cooldown
        /// ticks from 30 to 0. At expiry the cooldown is reset to 30, so the boost is ready 60
        /// after activation.
        /// </summary>
        public static readonly Dictionary<BoostType, float> BoostCooldownTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 120f },
            { BoostType.MovementSpeed, 30f },
            { BoostType.WorkSpeed, 40f },
            { BoostType.FreeResources, 120f },
            { BoostType.FreeUpgrade, 120f },
            { BoostType.FreezeTimeBonused, 120f },
            { BoostType.MovementSpeedBonused, 30f },
            { BoostType.WorkSpeedBonused, 40f },
            { BoostType.FreeResourcesBonused, 120f },
            { BoostType.FreeUpgradeBonused, 120f }
        };

        [Serializable]
        public class Boost
        {
            public readonly BoostType type;
            public bool isAvailable;
            public bool isToggled;
            float remainingCooldownTime;
            public float remainingWorkTime;

            /// <summary>
            /// Ready requires all three conditions: the boost is available, its cooldown has
            /// reached 0 and no effect is running. A running boost is therefore never ready, and
            /// that is what lets Update tick its cooldown during the effect.
            /// </summary>
            public bool isReadyToUse => isAvailable && RemainingCooldownTime <= 0 && !isWorking;
            /// <summary>
            /// An unavailable boost never counts as working, whatever time it has left.
            /// </summary>
            public bool isWorking => isAvailable && remainingWorkTime > 0;
            public float RemainingCooldownTime { get => remainingCooldownTime; set => remainingCooldownTime = value; }


            /// <summary>
            /// A new boost starts with its full cooldown, so nothing can be used right after
            /// LoadData until Update has counted it down. FreeUpgrade types also start with
            /// isToggled set.
            /// </summary>
            public Boost(BoostType boostType)
            {
                type = boostType;
                RemainingCooldownTime = BoostCooldownTime[type];
                remainingWorkTime = 0;
                if (boostType == BoostType.FreeUpgrade || boostType == BoostType.FreeUpgradeBonused)
                {
                    isToggled = true;
                }
            }
        }

        public Dictionary<BoostType, Boost> boosts;
        public event Action<BoostType> event_boostUsed;
        #endregion Fields

        /// <summary>
        /// Returns 2 while either movement boost is working and 1 otherwise. It indexes boosts
        /// directly, so the dictionary must be filled first.
        /// </summary>
        public float MovementSpeedCoeff
        {
            get
            {
                if (boosts[BoostType.MovementSpeed].isWorking || boosts[BoostType.MovementSpeedBonused].isWorking)
                {
                    return 2f;
                }
                else
                {
                    return 1f;
                }
            }
        }

        public float WorkSpeedCoeff
        {
            get
            {
                if (boosts[BoostType.WorkSpeed].isWorking || boosts[BoostType.WorkSpeedBonused].isWorking)
                {
                    return 2f;
                }
                else
                {
                    return 1f;
                }
            }
        }

        /// <summary>
        /// Replaces any earlier dictionary with a fresh Boost for each type except None, so all
        /// timers and flags return to their constructor values.
        /// </summary>
        public void InitBoosts()
        {
            boosts = new Dictionary<BoostType, Boost>();

            boosts.Add(BoostType.FreezeTime, new Boost(BoostType.FreezeTime));
            boosts.Add(BoostType.MovementSpeed, new Boost(BoostType.MovementSpeed));
            boosts.Add(BoostType.WorkSpeed, new Boost(BoostType.WorkSpeed));
            boosts.Add(BoostType.FreeResources, new Boost(BoostType.FreeResources));
            boosts.Add(BoostType.FreeUpgrade, new Boost(BoostType.FreeUpgrade));
            boosts.Add(BoostType.FreezeTimeBonused, new Boost(BoostType.FreezeTimeBonused));
            boosts.Add(BoostType.MovementSpeedBonused, new Boost(BoostType.MovementSpeedBonused));
            boosts.Add(BoostType.WorkSpeedBonused, new Boost(BoostType.WorkSpeedBonused));
            boosts.Add(BoostType.FreeResourcesBonused, new Boost(BoostType.FreeResourcesBonused));
            boosts.Add(BoostType.FreeUpgradeBonused, new Boost(BoostType.FreeUpgradeBonused));
        }

        public void LoadData(List<int> availableBoosts)
        {
            // Rebuilding first throws away any effects and cooldowns still running from earlier
            // play.
            InitBoosts();

            // availableBoosts holds the enum's integer values. For example, a list of 2 and 7
            // makes MovementSpeed and MovementSpeedBonused available.
            boosts.Values.Do(a => a.isAvailable = availableBoosts.Contains((int)a.type));

            // Freeze boosts also require the player's HigthComplexity flag. Without it they stay
            // unavailable even when listed.
            boosts[BoostType.FreezeTime].isAvailable = Player.Instance.HigthComplexity && boosts[BoostType.FreezeTime].isAvailable;
            boosts[BoostType.FreezeTimeBonused].isAvailable = Player.Instance.HigthComplexity && boosts[BoostType.FreezeTimeBonused].isAvailable;
        }

        /// <summary>
        /// Returns true only when a boost has been started. For FreeUpgrade types it toggles
        /// instead, and only while cooldown is exactly 0: it turns on when work time is at most
        /// 0.1, and turns off with a false return when work time is above that.
        /// </summary>
        public bool UseBoost(BoostType boostType)
        {
            OnBoosterActivate?.Invoke(boostType);
            // boosts has no None entry, so the type must be one of the ten real types.
            var boost = boosts[boostType];

            // A timed boost cannot be restarted while its effect is still running.
            if (boost.type != BoostType.FreeUpgrade && boost.type != BoostType.FreeUpgradeBonused)
            {
                if (boost.remainingWorkTime > 0)
                {
                    return false;
                }
            }


            // FreeUpgrade types skip this gate, including the availability check. Only the
            // cooldown test below holds them back.
            if (!boost.isAvailable || !boost.isReadyToUse)
            {
                if (boost.type != BoostType.FreeUpgrade && boost.type != BoostType.FreeUpgradeBonused)
                {
                    return false;
                }

            }

            if (boost.type == BoostType.FreeUpgrade || boost.type == BoostType.FreeUpgradeBonused)
            {
                // The exact comparison works because Update clamps cooldown at 0 with Mathf.Max.
                // After ResetCoolDown's 0.1, this test needs a later Update tick before it passes.
                if (boost.RemainingCooldownTime == 0f)
                {
                    // A work time above 0.1 means the switch is on. This press turns it off and
                    // leaves cooldown at 0, so the switch can be turned on again at once.
                    if (boost.remainingWorkTime > 0.1f)
                    {
                        boost.remainingWorkTime = 0;
                        boost.RemainingCooldownTime = 0f;
                        event_boostUsed?.Invoke(boostType);

                        return false;
                    }
                    else
                    {
                        // A work time of 1 marks the switch as on. Update keeps setting it back to
                        // 1, so it never runs out.
                        boost.remainingWorkTime = 1f;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Cooldown is set here, but it counts down during the effect and Update resets it
                // to full at expiry.
                boost.remainingWorkTime = BoostWorkTime[boostType];
                boost.RemainingCooldownTime = BoostCooldownTime[boostType];

            }
            // Speed effects need every worker's animator and effect object refreshed now. Update
            // does the same again when the effect expires.
            if (boost.type == BoostType.MovementSpeed || boost.type == BoostType.MovementSpeedBonused || boost.type == BoostType.WorkSpeed || boost.type == BoostType.WorkSpeedBonused)
            {
                UpdateUnitsSpeed();
            }

            if (boost.type == BoostType.FreeResources || boost.type == BoostType.FreeResourcesBonused)
            {
                // Adds 5 to the first House whose workerType is Res_Worker. FirstOrDefault gives
                // null when there is no such house, and that null is passed on to AddResources.
                var house = FindObjectsOfType<House>().FirstOrDefault(x => x.workerType == ResourceType.Res_Worker);
                wqLocalSingletonBehaviour<GameLogicManager>.I.AddResources(5, house);
            }

            event_boostUsed?.Invoke(boostType);


            switch (boostType)
            {
                case BoostType.MovementSpeed:
                case BoostType.MovementSpeedBonused:
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_bonus_speed);
                    break;
                case BoostType.WorkSpeed:
                case BoostType.WorkSpeedBonused:
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_bonus_work);
                    break;
                case BoostType.FreezeTime:
                case BoostType.FreezeTimeBonused:
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_bonus_freeze);
                    break;
                case BoostType.FreeResources:
                case BoostType.FreeResourcesBonused:
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_bonus_freeResource);
                    break;
                case BoostType.FreeUpgrade:
                case BoostType.FreeUpgradeBonused:
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_bonus_freeUpgrade);
                    break;
            }

            return true;
        }

        public void AddBonusedBoost()
        {
            // Random.Range with int arguments excludes the upper bound, so this picks 0 to 10,
            // covering every enum value including None. The result is only written to the log.
            int boostId = UnityEngine.Random.Range(0, Enum.GetValues(typeof(BoostType)).Length);
            Debug.LogFormat("Добавлен рандомный бонус {0}", (BoostType)boostId);

        }

        /// <summary>
        /// Forces both FreeUpgrade switches off by setting work time to 0 and restarting cooldown
        /// at 120. Turning a switch off through UseBoost instead leaves cooldown at 0. Only
        /// FreeUpgrade is reported to listeners here.
        /// </summary>
        public void OffFreeUpgrade()
        {
            boosts[BoostType.FreeUpgrade].remainingWorkTime = BoostWorkTime[BoostType.FreeUpgrade];
            boosts[BoostType.FreeUpgrade].RemainingCooldownTime = BoostCooldownTime[BoostType.FreeUpgrade];

            boosts[BoostType.FreeUpgradeBonused].remainingWorkTime = BoostWorkTime[BoostType.FreeUpgradeBonused];
            boosts[BoostType.FreeUpgradeBonused].RemainingCooldownTime = BoostCooldownTime[BoostType.FreeUpgradeBonused];
            event_boostUsed?.Invoke(BoostType.FreeUpgrade);
        }

        void Update()
        {
            // Nothing ticks before boosts exists or while the timer panel is paused, so effects
            // and cooldowns stop along with the game clock.
            if (boosts == null || wqLocalSingletonBehaviour<TimerPanel>.I.PauseTimer)
                return;

            foreach (var boost in boosts.Values.Where(a => a.isWorking))
            {
                boost.remainingWorkTime -= wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;
                boost.remainingWorkTime = Mathf.Max(0, boost.remainingWorkTime);
                // On expiry the cooldown restarts from full, so the wait begins when the effect
                // ends.
                if (!boost.isWorking)
                {
                    boost.RemainingCooldownTime = BoostCooldownTime[boost.type];
                    if (boost.type == BoostType.MovementSpeed || boost.type == BoostType.MovementSpeedBonused || boost.type == BoostType.WorkSpeed || boost.type == BoostType.WorkSpeedBonused)
                    {
                        UpdateUnitsSpeed();
                    }
                }
                // FreeUpgrade types are set back to 1 on every frame, keeping the switch on until
                // UseBoost or OffFreeUpgrade clears it. If a single delta is 1 or more, the
                // cooldown above is also restarted first.
                if (boost.type == BoostType.FreeUpgrade || boost.type == BoostType.FreeUpgradeBonused)
                {
                    boost.remainingWorkTime = 1;
                }
            }

            // This covers every available boost that is not ready, including boosts whose effect
            // is running, so cooldown also drops during an effect.
            foreach (var boost in boosts.Values.Where(a => a.isAvailable && !a.isReadyToUse))
            {
                boost.RemainingCooldownTime -= wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;
                boost.RemainingCooldownTime = Mathf.Max(0, boost.RemainingCooldownTime);
            }
        }

        /// <summary>
        /// Recomputes each worker's animator speed from its current state on layer 0, and shows the
        /// speed-boost effect object while either movement boost is working. UseBoost and Update
        /// call it when any speed or work boost starts or ends.
        /// </summary>
        void UpdateUnitsSpeed()
        {
            foreach (var unit in wqLocalSingletonBehaviour<ObjectsManager>.I.housesList.SelectMany(a => a.workers))
            {
                unit.animator.speed = unit.GetAnimationSpeed(unit.animator.GetCurrentAnimatorStateInfo(0));
                unit.effect_speedBoost.SetActive(boosts[BoostType.MovementSpeed].isWorking || boosts[BoostType.MovementSpeedBonused].isWorking);
            }
        }

        /// <summary>
        /// Sets cooldown to 0.1 instead of 0, leaving the next Update tick to bring it down to 0.
        /// The two log lines show the value before and after.
        /// </summary>
        public void ResetCoolDown(BoostType boostType)
        {
            Debug.Log("1 " + boosts[boostType].RemainingCooldownTime);
            boosts[boostType].RemainingCooldownTime = 0.1f;
            Debug.Log("2 " + boosts[boostType].RemainingCooldownTime);
        }
    }
}
