/*
 * A farm that produces on a timer: it shows a growing sprite, switches to the finished sprite when
 * the production time elapses, and plays a grow effect just before. When additionalInfo_1 is 1 the
 * farm is destroyed and shows a ruined sprite until Restore calls InitFarm.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Farm : BaseBuilding
    {
        public FarmType farmType;
        public bool isDestroyed;
        public float timeSinceLastProduct;
        public float timeBetweenProduct;
        public bool productionCompleted;

        private float effTimeOff = 0.5f;
        private bool isEffectPlaying;

        public override void Init(ObjectType objType)
        {
            // FarmType is the offset from Obj_Farm01, so Obj_Farm01 maps to 0 and the following
            // farm types map to the following FarmType values.
            int farmTypeIdx = (int) objType - (int) ObjectType.Obj_Farm01;
            farmType = (FarmType) farmTypeIdx;

            isDestroyed = additionalInfo_1 == 1;
            productionCompleted = false;

            base.Init(objType);

            if (!isDestroyed)
            {
                InitFarm();
            }
            else
            {
                spriteObject.SetSprite(objectsAtlas, "farm_destroyed");
            }
        }

        public void InitFarm()
        {
            timeBetweenProduct = ObjectsDataManager.Instance.GetProductionTime(ObjectType);
            timeSinceLastProduct = 0;
            productionCompleted = false;
            // The growing phase uses the sprite name with _norn appended; on completion Update
            // switches to the name without it.
            spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, additionalInfo_1, additionalInfo_2) + "_norn");
        }

        protected override void Update()
        {
            base.Update();

            // After completion the timer stops, and only InitFarm clears productionCompleted.
            if (isDestroyed || productionCompleted) return;
            // Progress scales with game time and the work-speed boost; a coefficient of 2 turns a
            // 10-second production into 5 seconds.
            timeSinceLastProduct += AppTimer.I.gameDTime*BoostsManager.I.WorkSpeedCoeff;

            if (timeSinceLastProduct >= timeBetweenProduct)
            {
                productionCompleted = true;
                spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, additionalInfo_1, additionalInfo_2));
            }

            // Effect

            if (!productionCompleted && !isEffectPlaying && timeSinceLastProduct >= timeBetweenProduct- effTimeOff)
            {
                // The effect starts once production is within effTimeOff (0.5 s) of completion, at
                // 9.5 s for a 10-second farm; isEffectPlaying blocks repeats until the effect
                // reports that it finished.
                isEffectPlaying = true;
                effectPos = this.transform.position;
                effectPos.z -= 20;
                effect = EffectManager.I.CreateEffect(EffectType.kEffect_FarmGrow, effectPos, null, true);
                effect.OnFinishEffect += HandleOnFinishEffect;
            }
        }

        private void HandleOnFinishEffect()
        {
            isEffectPlaying = false;
        }

        public virtual void Restore()
        {
            isDestroyed = false;
            InitFarm();
        }
    }
}
