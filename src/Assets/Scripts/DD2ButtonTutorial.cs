/*
 * When findObjName is set, shows the first child of the object with that name as a tutorial arrow
 * and plays the button animation's tutorialMode clip; disabling this component hides the arrow
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
namespace DDay
{
	public class DD2ButtonTutorial : MonoBehaviour
	{
		public string findObjName;
		private GameObject _tutorialArrow;
        
		private void Start()
		{
			if (!string.IsNullOrEmpty(findObjName))
			{
				_tutorialArrow = GameObject.Find(findObjName).transform.GetChild( 0 ).gameObject;
				if (_tutorialArrow != null)
					_tutorialArrow.SetActive(true);
				FindObjectOfType<DDAnimator>().buttonAnimation.Play("tutorialMode");
			}
		}

		private void OnDisable()
		{
			if (_tutorialArrow != null)
				_tutorialArrow.SetActive(false);	
		}
	}
}
