/*
 * When Player.I.snow is 1, swaps the sprite at start for its snow variant named by appending
 * _snow, so the collection must hold that sprite.
 */
using TimeManagerEngine;
 using UnityEngine;
 namespace DDay
{
	public class DDPickSnowSprite : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			if (Player.I.snow == 1)
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				sprite.SetSprite(sprite.CurrentSprite.name + "_snow");
			}
		}
	}
}
