/*
 * Sets a tk2d sprite from iconsAtlas, either by resource type or by a sprite name. An out-of-range
 * type hides the renderer, and either overload shows it again.
 */
using UnityEngine;
namespace TimeManagerEngine
{
	/// <summary>
	/// Represents graphical resource or unit view
	/// </summary>
	[RequireComponent(typeof(tk2dSprite))]
	public class GameIconView : MonoBehaviour
	{
		public tk2dSprite iconSprite;
		public tk2dSpriteCollectionData iconsAtlas;

		/// <summary>
		/// Initializes view by resource type
		/// </summary>
		/// <param name="type">type of resource</param>
		public void SetIcon (ResourceType type)
		{
			// Negative values and Res_MaxIndex or above count as out of range.
			if (type < 0 || type >= ResourceType.Res_MaxIndex) {
				iconSprite.GetComponent<Renderer>().enabled = false;
				return;
			}
			if (iconSprite.GetComponent<Renderer>().enabled == false)
				iconSprite.GetComponent<Renderer>().enabled = true;
			// An in-range type that is missing from this switch keeps the previous sprite, with
			// the renderer enabled.
			switch (type) {
			case ResourceType.Res_Food:
				{
					iconSprite.SetSprite (iconsAtlas, "resurses_food_1"); 
					break;}
			case ResourceType.Res_Wood:
				{
					iconSprite.SetSprite (iconsAtlas, "resurses_wood_1"); 
					break;}
			case ResourceType.Res_Stone:
				{
					iconSprite.SetSprite (iconsAtlas, "resurses_stone_1"); 
					break;}
			case ResourceType.Res_Gem:
				{
					iconSprite.SetSprite (iconsAtlas, "resurses_cristall_1"); 
					break;}
			case ResourceType.Res_Worker:
				{
					iconSprite.SetSprite (iconsAtlas, "ico_head_builder"); 
					break;}
			case ResourceType.Res_Fireman:
				{
					iconSprite.SetSprite (iconsAtlas, "ico_head_fireman"); 
					break;}
			case ResourceType.Res_Wizard:
				{
					iconSprite.SetSprite (iconsAtlas, "ico_head_mage"); 
					break;}
			case ResourceType.Res_Humorist:
				{
					iconSprite.SetSprite (iconsAtlas, "ico_head_humorist"); 
					break;}
			case ResourceType.Res_Trouvaille:
				{
					iconSprite.SetSprite (iconsAtlas, "ico_trouvaille"); 
					break;}
            }
		}

		public void SetIcon (string name)
		{
			iconSprite.GetComponent<Renderer>().enabled = true;
			iconSprite.SetSprite (iconsAtlas, name);
		}
    }
}
