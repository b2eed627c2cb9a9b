/*
 * Sets up a production building whose timing and output sequence come from the digits of
 * additionalInfo_2, and whose crystal sprite changes when restored. Init parses that
 * configuration, picks the sprite and snow variant, and marks the altar restored when
 * additionalInfo_1 is 1. Restore does the same later at runtime. Production runs only once
 * restored and with a humorist present. Each GetResType call hands out the next configured
 * resource in a repeating cycle.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Altar : ProductionBuilding
    {
        [HideInInspector]
        public bool isRestored;

        int minProductionDelay;
        int maxProductionDelay;
        ResourceType[] productionResources;

        /// <summary>
        /// Used whenever additionalInfo_2 has fewer than five digits.
        /// </summary>
        const string DEFAULT_CONFIG_STR = "11215213";
        /// <summary>
        /// Position in productionResources of the next resource to hand out; Restored resets it to
        /// 0.
        /// </summary>
        int currentResourceIndex;
        
        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            // Parsing must run before Restored or any production call, because both rely on
            // productionResources.
            ParseAdditionalInfo2();
            
            string spriteName = "";
            // For any other additionalInfo_1 value the name stays empty, or becomes just "_snow"
            // in snow.
            if (additionalInfo_1 == 0)
            	spriteName = "altarCrystal_1";
            else if (additionalInfo_1 == 1)
                spriteName = "altarCrystal_2";
            
            if (Player.I.snow == 1)
            {
            	spriteObject.Collection = GetComponent<DDay.AtlasPicker>().ObjectsAtlasSnow;
                spriteName += "_snow";
            }
            
            spriteObject.SetSprite(spriteName);
            spriteObject.ForceCreateCollider();

            if (additionalInfo_1 == 1)
                Restored();

            workAnimator.Stop();
            spawnPoint = new Vector3(0f, 15f, 0f);
        }        
        
        /// <summary>
        /// Digit 0 is ignored, digits 1-2 give the minimum delay, digits 3-4 the maximum, and each
        /// later digit one resource. For example "10512303" gives delays 5 to 12 and the cycle
        /// Wood, Food, Wood.
        /// </summary>
        void ParseAdditionalInfo2()
        {
            string str = additionalInfo_2.ToString();
            
            if (str.Length < 5)
                str = DEFAULT_CONFIG_STR;
            
            minProductionDelay = int.Parse(str[1].ToString() + str[2].ToString());
            maxProductionDelay = int.Parse(str[3].ToString() + str[4].ToString());
            
            // Exactly five digits leaves this array empty.
            productionResources = new ResourceType[str.Length - 5];
            for (int i = 5; i < str.Length; i++)
            {
                var curResConfig = int.Parse(str[i].ToString());

                ResourceType res;
                switch (curResConfig)
                {
                    case 0:
                        res = ResourceType.Res_Food;
                        break;
                    case 1:
                        res = ResourceType.Res_Gem;
                        break;
                    case 2:
                        res = ResourceType.Res_Stone;
                        break;
                    case 3:
                        res = ResourceType.Res_Wood;
                        break;
                    // Digits 4 to 9 fall back to food, like 0.
                    default:
                        res = ResourceType.Res_Food;
                        break;
                }   
                
                productionResources[i - 5] = res;
            }
        }

        void Restored()
        {
            isRestored = true;
            
            currentResourceIndex = 0;
        }
        
        public void Restore()
        {
            string spriteName = "altarCrystal_2";
            if (Player.I.snow == 1)
            {
            	spriteObject.Collection = GetComponent<DDay.AtlasPicker>().ObjectsAtlasSnow;
                spriteName += "_snow";
            }
            
            spriteObject.SetSprite(spriteName);
            spriteObject.ForceCreateCollider();

            Restored();
        }
        
        protected override int GetProductionTime()
        {
            // Unity's integer Random.Range excludes its upper bound, so the +1 makes
            // maxProductionDelay reachable: delays 5 and 12 give 5 to 12 inclusive.
            return UnityEngine.Random.Range(minProductionDelay, maxProductionDelay + 1);
        }
        
        public void PlayAnimation()
        {
            var curAnim = spriteObject.CurrentSprite.name;
            
            workAnimator.Play();
        }

        protected override ObjectType GetResType()
        {
            ResourceType res = productionResources[currentResourceIndex];

            currentResourceIndex++;
            // Wraps around: with three resources, index 2 advances to 3 and becomes 0.
            currentResourceIndex %= (productionResources.Length);

            PlayAnimation();

            // Relies on ObjectType having a member with the same name as the resource; otherwise
            // Enum.Parse throws ArgumentException.
            return (ObjectType)Enum.Parse(typeof(ObjectType), res.ToString());
        }

        protected override bool ShouldProduce()
        {
            return base.ShouldProduce() && isRestored && CurrentHumorist != null;
        }
        
        protected override AudioClipId GetAudioClipId()
        {
            return AudioClipId.sound_altar;
        }

        public override WorkPoint GetClosestFreeWorkPoint(Vector3 workerPosition, ResourceType unitType = ResourceType.Res_Worker)
        {
            // Workers and other unit types both take the first free point. The only difference is
            // the direction of the squared-distance comparison passed to SortBy.
            if (unitType == ResourceType.Res_Worker)
                return workPoints.SortBy((a, b) => Vector3.SqrMagnitude(a.visualPoint.position - workerPosition).CompareTo(Vector3.SqrMagnitude(b.visualPoint.position - workerPosition)) < 0)
                    .FirstOrDefault(a => a.IsFree);
            else
                return workPoints.SortBy((a, b) => Vector3.SqrMagnitude(a.visualPoint.position - workerPosition).CompareTo(Vector3.SqrMagnitude(b.visualPoint.position - workerPosition)) > 0)
                    .FirstOrDefault(a => a.IsFree);
        }
    }
}
