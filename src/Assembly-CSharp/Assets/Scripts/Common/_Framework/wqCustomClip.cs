/*
 * Holds optional curves for per-axis position, scale and rotation offsets plus an alpha value, and
 * samples them at a given time for window animations. Awake takes the clip length as the latest
 * final key time across all non-empty curves, and IsAnimFinished compares a time against it. A
 * null or empty curve leaves its axis at 0 and alpha at 1, so the returned values act as offsets
 * added to a base transform.
 */
using UnityEngine;


namespace TimeManagerEngine
{
	public class wqCustomClip : MonoBehaviour
	{
		[SerializeField]
		private AnimationCurve positionX;
		[SerializeField]
		private AnimationCurve positionY;
		[SerializeField]
		private AnimationCurve positionZ;
		[SerializeField]
		private AnimationCurve scaleX;
		[SerializeField]
		private AnimationCurve scaleY;
		[SerializeField]
		private AnimationCurve scaleZ;
		[SerializeField]
		private AnimationCurve eulerAngleX;
		[SerializeField]
		private AnimationCurve eulerAngleY;
		[SerializeField]
		private AnimationCurve eulerAngleZ;
		[SerializeField]
		private AnimationCurve alphaValue;

		/// <summary>
		/// This is set only in Awake, so curves assigned through the properties later don't change
		/// it. With no keyed curve it stays 0, and any time of 0 or more counts as finished.
		/// </summary>
		private float maxAnimTime = 0f;

		public float MaxAnimTime { get { return maxAnimTime; } }

		public AnimationCurve PositionX
		{
			get  { return positionX;   }
			set  { positionX = value;  }
		}

		public AnimationCurve PositionY
		{
			get  { return positionY;  }
			set  { positionY = value;  }
		}

		public AnimationCurve PositionZ
		{
			get { return positionZ;   }
			set { positionZ = value;   }
		}

		public AnimationCurve ScaleX
		{
			get { return scaleX; }
			set { scaleX = value; }
		}

		public AnimationCurve ScaleY
		{
			get { return scaleY; }
			set { scaleY = value; }
		}

		public AnimationCurve ScaleZ
		{
			get { return scaleZ; }
			set { scaleZ = value; }
		}

		public AnimationCurve EulerAngleX
		{
			get { return eulerAngleX;  }
			set { eulerAngleX = value; }
		}

		public AnimationCurve EulerAngleY
		{
			get { return eulerAngleY;  }
			set { eulerAngleY = value; }
		}

		public AnimationCurve EulerAngleZ
		{
			get { return eulerAngleZ;  }
			set { eulerAngleZ = value; }
		}

		public AnimationCurve AlphaValue
		{
			get  { return alphaValue;  }
			set  { alphaValue = value; }
		}

		/// <summary>
		/// Unity keeps curve keys sorted by time, so the last key marks a curve's end. For example,
		/// a positionX ending at 0.5 and an alphaValue ending at 0.8 give maxAnimTime 0.8.
		/// </summary>
		private void Awake()
		{
			if ( positionX != null && positionX.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, positionX.keys[positionX.keys.Length - 1].time);
			}

			if ( positionY != null && positionY.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, positionY.keys[positionY.keys.Length - 1].time);
			}

			if ( positionZ != null && positionZ.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, positionZ.keys[positionZ.keys.Length - 1].time);
			}

			if ( scaleX != null && scaleX.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, scaleX.keys[scaleX.keys.Length - 1].time);
			}

			if ( scaleY != null && scaleY.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, scaleY.keys[scaleY.keys.Length - 1].time);
			}

			if ( scaleZ != null && scaleZ.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, scaleZ.keys[scaleZ.keys.Length - 1].time);
			}

			if ( eulerAngleX != null && eulerAngleX.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleX.keys[eulerAngleX.keys.Length - 1].time);
			}

			if ( eulerAngleY != null && eulerAngleY.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleY.keys[eulerAngleY.keys.Length - 1].time);
			}

			if ( eulerAngleZ != null && eulerAngleZ.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleZ.keys[eulerAngleZ.keys.Length - 1].time);
			}

			if ( alphaValue != null && alphaValue.keys.Length != 0)
			{
				maxAnimTime = Mathf.Max(maxAnimTime, alphaValue.keys[alphaValue.keys.Length - 1].time);
			}
		}

		/// <summary>
		/// Past its last key a curve is evaluated by its wrap mode, so a shorter curve is still
		/// sampled until the longest one ends.
		/// </summary>
		public Vector3 GetPosition(float animTime)
		{
			Vector3 ret = Vector3.zero;
			if (positionX != null && positionX.keys.Length != 0)
			{
				ret.x = positionX.Evaluate(animTime);
			}

			if (positionY != null && positionY.keys.Length != 0)
			{
				ret.y = positionY.Evaluate(animTime);
			}

			if (positionZ != null && positionZ.keys.Length != 0)
			{
				ret.z = positionZ.Evaluate(animTime);
			}
			return ret;
		}

		public Vector3 GetScale(float animTime)
		{
			// Missing axes return 0, not 1, because the caller adds this vector to the default
			// scale. For example, a scaleX value of 0.2 on a base scale of 1 yields 1.2.
			Vector3 ret = Vector3.zero;
			if (scaleX != null && scaleX.keys.Length != 0)
			{
				ret.x = scaleX.Evaluate(animTime);
			}

			if (scaleY != null && scaleY.keys.Length != 0)
			{
				ret.y = scaleY.Evaluate(animTime);
			}

			if (scaleZ != null && scaleZ.keys.Length != 0)
			{
				ret.z = scaleZ.Evaluate(animTime);
			}

			return ret;
		}

		public Vector3 GetEulerAngles(float animTime)
		{
			Vector3 ret = Vector3.zero;
			if (eulerAngleX != null && eulerAngleX.keys.Length != 0)
			{
				ret.x = eulerAngleX.Evaluate(animTime);
			}

			if (eulerAngleY != null && eulerAngleY.keys.Length != 0)
			{
				ret.y = eulerAngleY.Evaluate(animTime);
			}

			if (eulerAngleZ != null && eulerAngleZ.keys.Length != 0)
			{
				ret.z = eulerAngleZ.Evaluate(animTime);
			}

			return ret;
		}

		public float GetAlphaValue(float animTime)
		{
			if (alphaValue != null && alphaValue.keys.Length != 0)
			{
				// The result is clamped, so an overshooting curve value such as 1.2 yields 1. With
				// no curve the window stays fully opaque.
				return Mathf.Clamp(alphaValue.Evaluate(animTime), 0, 1);
			}

			return 1f;
		}

		public bool IsAnimFinished(float animTime)
		{
			// The check is inclusive: a time equal to the clip length counts as finished.
			if (animTime >= maxAnimTime)
			{
				return true;
			}

			return false;
		}
	}
}
