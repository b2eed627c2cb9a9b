/*
 * Enables the Image on the object named ArrowTutorial and plays the tutorialMode button animation
 * at start; disabling this component turns the arrow image off.
 */
using UnityEngine;
using UnityEngine.UI;
 
namespace DDay
{
	public class DDBttonTutorial : MonoBehaviour 
	{
		private Image _tutorialArrow;
        
		// Use this for initialization
		private void Start()
		{
			_tutorialArrow = GameObject.Find("ArrowTutorial").GetComponent<Image>();
			if (_tutorialArrow != null)
				_tutorialArrow.enabled = true;
			FindObjectOfType<DDAnimator>().buttonAnimation.Play("tutorialMode");
		}

		private void OnDisable()
		{
			if (_tutorialArrow != null)
				_tutorialArrow.enabled = false;	

		}
	}
}
