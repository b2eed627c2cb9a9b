/*
 * Supplies the tk2d sprite animation for an object: waterlilies get the inspector-assigned
 * animation, and every other object gets null.
 */
using UnityEngine;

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
