/*
 * Visual effect kinds for level end, buildings, destruction, resources, farming and magic,
 * numbered from 0 in declaration order.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum EffectType
    {
        kEffect_LevelFinish,
        kEffect_BuildingEnd,
        kEffect_BuildingLevelUp,
        kEffect_BuildingLoop,
        kEffect_StoneDestruction,
        kEffect_WoodDestruction,
        kEffect_WorkSpark,
        kEffect_FallDownResource,
        kEffect_FlyUpResurces,
        kEffect_ResourceGroup,
        kEffect_FarmGrow,
        kEffect_ItemFly,
        kEffect_Seed,
        kEffect_CommonMagic,
        kEffect_BoostAvailable,
        /// <summary>
        /// Butterflies is the last value at 15, and no count entry follows it.
        /// </summary>
        kEffect_Butterflies,
    }
}
