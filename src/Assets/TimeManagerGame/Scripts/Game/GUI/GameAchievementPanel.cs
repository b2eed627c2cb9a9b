/*
 * Slides an achievement banner in, holds it, and slides it out. It moves either with a DOTween
 * local-Y move or with legacy animation clips, depending on useTweens. IsAnimate stays true from
 * the start of the slide-in until half a second after the slide-out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TimeManagerEngine
{
	public class GameAchievementPanel : MonoBehaviour
	{
		public AchievementElement		trophieIcon;
		public Animation						anim;
		private bool 								isAnimate;
		public bool useTweens;

		public float  posYShow;
		public float  posYHide;
		public float	timeShow = 1.0f;
		public float	timeHide = 1.0f;
		
		public bool IsAnimate
		{
			get { return isAnimate; }
		}

		public void Show (AchievementType type)
		{
			AudioManager.Instance.PlaySound (AudioClipId.sound_achievement_earn, 0);
			trophieIcon.Init(type, true);
			StartCoroutine (IE_Showing ());
		}

		/// <summary>
		/// Each phase waits for its motion to finish. The banner stays at least 2 seconds, and
		/// longer while the achievement description panel is open. With tweens and the default
		/// times, the whole cycle takes at least 1 + 2 + 1 + 0.5 = 4.5 seconds.
		/// </summary>
		IEnumerator IE_Showing ()
		{
			isAnimate = true;
			if (useTweens)
			{
				var tween = anim.transform.DOLocalMoveY (posYShow, timeShow);
				while (tween.IsPlaying ())
				{
					yield return 0;
				}
			}
			else
			{
				anim.Play ("game_achievement_show");
				while (anim.isPlaying)
				{
					yield return 0;
				}
			}
			yield return new WaitForSeconds (2f);
			while (AchievementDescription.Instance.panel.activeSelf)
			{
				yield return 0;
			}
			if (useTweens)
			{
				var tween = anim.transform.DOLocalMoveY (posYHide, timeHide);
				while (tween.IsPlaying ())
				{
					yield return 0;
				}
			}
			else
			{
				anim.Play ("game_achievement_hide");
				while (anim.isPlaying)
				{
					yield return 0;
				}
			}
			yield return new WaitForSeconds(0.5f);
			isAnimate = false;
		}
	}
}
