/*
 * One level spot on the map. At start and on every OnMapButtonUpdate from MetaMapManager it
 * redraws itself from Player data: a locked spot, a spot showing the earned stars, or the selected
 * spot with flag, star icons and the selection effect. Pressing or releasing the spot only
 * triggers a redraw. A click on an unlocked level makes it current and tells MetaMapManager to
 * update all buttons.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class MapLevelButton : MonoBehaviour 
	{
	    public int levelNum;
		public Collider	btnCollider;
		public Renderer btnRenderer;
		public tk2dSpriteCollectionData mapButtonAtlas;
		public tk2dBaseSprite buttonSprite;
	    public GameObject flag;
	    public GameObject starsGroup;
		public GameObject road;
		public GameObject[] stars;
		tk2dUIItem uiItem;
		
		// Use this for initialization
		void Start () 
		{
			uiItem = gameObject.GetComponent<tk2dUIItem>();

			uiItem.OnClick 	+= HandleOnClick;
			uiItem.OnDown 	+= HandleOnDown;
			uiItem.OnUp 	+= HandleOnRelease;
	        MetaMapManager.Instance.OnMapButtonUpdate += HandleOnMapButtonUpdate;
	        HandleOnMapButtonUpdate();
		}
		
		void HandleOnRelease () 
		{
			HandleOnMapButtonUpdate();
		}
		
	    void HandleOnDown()
		{
			HandleOnMapButtonUpdate();
		}

	    void HandleOnClick()
	    {
	        // Locked levels are ignored, but the buttons are still refreshed.
	        if(Player.Instance.MaxAvailableLevel >= levelNum)
	        {
	            Player.Instance.CurrentLevel = levelNum;
	        }
	        MetaMapManager.Instance.UpdateButtons();
	    }
		
		/// <summary>
		/// Side effect: before drawing, it moves Player.CurrentLevel into this button's group. If
		/// the button is at or below level_world4, a current level above it is set to level_world4;
		/// if the button is above, a current level at or below it is set to 51.
		/// </summary>
		public void HandleOnMapButtonUpdate () 
		{
	        Player player = Player.Instance;

	        if (levelNum <= Player.level_world4 && player.CurrentLevel > Player.level_world4)
	        {
	            player.CurrentLevel = Player.level_world4;
	        }

	        if (levelNum > Player.level_world4 && player.CurrentLevel <= Player.level_world4)
	        {
	            player.CurrentLevel = 51;
	        }

	        // Level not reached yet: plain locked spot with no flag or stars.
	        if (player.MaxAvailableLevel < levelNum)
			{
				buttonSprite.SetSprite(mapButtonAtlas, "spot_1");
	            flag.SetActive(false);
	            starsGroup.SetActive(false);
	        }
	        else if(player.CurrentLevel != levelNum)
	        {
	            // levelStars is 0-based and levelNum is 1-based, so level 3 reads levelStars[2].
	            // Sprite by stars: 3 or more gives spot_5, 2 gives spot_4, 1 gives spot_3, other
	            // values give spot_2.
	            if (player.levelStars[levelNum - 1] >= 3)
	            {
	                buttonSprite.SetSprite(mapButtonAtlas, "spot_5");
	            }
	            else if (player.levelStars[levelNum - 1] == 2)
	            {
	                buttonSprite.SetSprite(mapButtonAtlas, "spot_4");
	            }
	            else if (player.levelStars[levelNum - 1] == 1)
	            {
	                buttonSprite.SetSprite(mapButtonAtlas, "spot_3");
	            }
	            else
	            {
	                buttonSprite.SetSprite(mapButtonAtlas, "spot_2");
	            }
	            flag.SetActive(false);
	            starsGroup.SetActive(false);
	        }
	        else
	        {
	            // Current level: the shared selection effect is moved onto this spot.
	            MetaMapManager.Instance.selectEffect.transform.position = transform.position;
	            buttonSprite.SetSprite(mapButtonAtlas, "spot_2");
	            for (int i = 0; i < stars.Length; i++)
	            {
	                // Shows the first N star icons for N stars; with 2 stars and 3 icons, icons 0
	                // and 1 are shown and icon 2 is hidden.
	                if (i < player.levelStars[levelNum - 1])
	                {
	                    stars[i].SetActive(true);
	                }
	                else
	                {
	                    stars[i].SetActive(false);
	                }
	            }
	            flag.SetActive(true);
	            // A negative star count hides the whole star group while the flag stays visible.
	            if (player.levelStars[levelNum - 1] < 0)
	            {
	                starsGroup.SetActive(false);
	            }
	            else
	            {
	                starsGroup.SetActive(true);
	            }
	        }
		}
	}
}
