/*
 * Caches the AtlasPicker and tk2dSpriteAnimator of its own object when StartAnimation is called
 * while isGetAnimator is false.
 */
using UnityEngine;

namespace DDay
{
    public class DDObstacleAttack : MonoBehaviour {
        tk2dSpriteAnimator _tk2dSpriteAnimator;
        AtlasPicker atlasPicker;
        bool isGetAnimator;

        public void StartAnimation(string animationName)
        {
            if (isGetAnimator == false)
            {
                atlasPicker = gameObject.GetComponent<AtlasPicker>();
                _tk2dSpriteAnimator = gameObject.GetComponent<tk2dSpriteAnimator>();
                
            }
       
        }
    }
}
