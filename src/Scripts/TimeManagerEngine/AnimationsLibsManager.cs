using UnityEngine;
using JalleNo.IndieTools.Animations;
using JalleNo.IndieTools;
using JalleNo.Singletons;
using JalleNo.TimeManagerEngine;

namespace TimeManagerEngine
{
    public class AnimationsLibsManager : wqGlobalSingletonBehaviour<AnimationsLibsManager>
    {
        [SerializeField] private tk2dSpriteAnimation waterlilySpriteAnimation = null;

        public tk2dSpriteAnimation GetSpriteAnimationForObj(BaseObject obj)
        {
            if (obj.IsWaterlily)
            {
                return waterlilySpriteAnimation;
            }

            return null;
        }
    }
}
