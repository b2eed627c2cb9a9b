/*
 * Moves a car along a path either to an arrival point or to an exit point. MoveTo records the car
 * model's local pose, parks the model out of sight and disables the animator. On arrival it shifts
 * the root back by the model offset; on exit it pushes every Obstacle 30 units forward.
 * OnCarArrived restores the pose and animator and sets both isArrived and CarController.IsArrived.
 * An arrival then shows the Wizard and moves the car 100 units back; an exit sets the game time
 * scale to zero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class MovableCar : BaseMoveableObject
	{
		[SerializeField]
		List<GameObject> icons;
		[HideInInspector]
		public Vector3 offsetPosition;

		private Quaternion startRotation;
		private Vector3 oldPosition;
		private Quaternion oldRotation;

		public bool isArrived;
		private bool isExitPoint;

		[SerializeField]
		private Transform carTransform;

		void OnEnable()
		{
			offsetPosition = transform.position - carTransform.position;
			startRotation = transform.rotation;
		}

		public void MoveTo(PathPoint point, bool isExitPoint)
		{
			// Called directly to recapture the offset and start rotation from where the car stands
			// now.
			OnEnable();
			this.isExitPoint = isExitPoint;
			animator.enabled = false;
			oldPosition = carTransform.localPosition;
			oldRotation = carTransform.localRotation;
			// Hides the model 100 units down while driving; OnCarArrived restores the saved local
			// position.
			carTransform.localPosition = Vector3.zero + Vector3.down * 100;
			carTransform.localRotation = Quaternion.Euler(Vector3.zero);

			if (!isExitPoint)
			{
				transform.localPosition -= offsetPosition;
			}
			else
			{
				foreach (var item in FindObjectsOfType<Obstacle>())
				{
					item.transform.localPosition += Vector3.forward * 30;
				}
			}
			StartRunToObject(OnCarArrived, GetPathToPoint(point));
			HideIcons();
		}

		void OnCarArrived()
		{
			transform.rotation = startRotation;

			animator.enabled = true;
			carTransform.localPosition = oldPosition;
			carTransform.localRotation = oldRotation;

			isArrived = true;


			if (!isExitPoint)
			{
				FindObjectOfType<Wizard>().Show();
				transform.position += Vector3.back * 100;
			}
			else
			{
				AppTimer.Instance.gameTimeScale = 0;
			}
			ShowIcons();

			CarController.IsArrived = true;
		}

		void ShowIcons()
		{
			// Above level 3 every icon is shown. At level 3 or lower only the first icon is
			// switched off, and the others keep whatever state HideIcons left them in.
			if (Player.Instance.CurrentLevel > 3)
			{
				foreach (var item in icons)
				{
					item.SetActive(true);
				}
			}
			else
			{
				icons[0].SetActive(false);
			}
		}

		void HideIcons()
		{
			foreach (var item in icons)
			{
				item.SetActive(false);
			}
		}
	}
}
