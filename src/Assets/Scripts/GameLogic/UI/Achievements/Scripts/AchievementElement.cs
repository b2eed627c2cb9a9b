/*
 * Shows one achievement's trophy sprite and opens or closes the shared description while the
 * trophy is held. OnEnable and Init both call UpdateGraphics, which builds the sprite name from
 * the type and the player's progress. A type with no progress gets the "_dis" sprite. When useAlt
 * is set, an earned type gets the "_alt" sprite if the atlas has one.
 */
using UnityEngine;
using System;
namespace TimeManagerEngine
{
	public class AchievementElement : MonoBehaviour
	{
		// atlases
		public AchievementType type;
		public tk2dSpriteCollectionData trophieAtlas;
		public tk2dBaseSprite trophieSprite;
		private bool useAlt = false;

        private string suffix = "";

		private void OnEnable() 
		{
			UpdateGraphics (useAlt);
		}

		/// <summary>
		/// The parameter shadows the field, so the value is stored for later OnEnable refreshes and
		/// also passed straight on.
		/// </summary>
		public void Init(AchievementType val, bool useAlt = false)
		{
			type = val;
			this.useAlt = useAlt;

            UpdateGraphics(useAlt);
        }

		/// <summary>
		/// Passed to AchievementDescription.Show. Its sign picks which side of the trophy the
		/// description opens on.
		/// </summary>
		public float offsetDirection = 1.0f;
		
		public void OnButtonAchievement_Down()
		{
			AchievementDescription.Instance.Show(this, offsetDirection);
		}

		public void OnButtonAchievement_Up()
		{
			AchievementDescription.Instance.Hide();
		}
		
		private void UpdateGraphics(bool useAlt = false)
		{
			suffix = "";

			// Without a profile the sprite is left as it is and nothing is hidden.
			if (!Player.I.HaveProfiles ()) {
				return;
			}
				
			//don't show already acheived achievements in Editor Maps
			if (BuildType.instance.type == BuildTypes.StandartEdition && Player.I.collectedAchievements.Contains (type)) {
				gameObject.SetActive (false);
				return;
			}

			// For example, Builder with a count of 0 ends up as "builder_dis".
			if (Player.Instance.achievements [(int)type] < 1) {
				suffix = "_dis";
            }
			
			string trophieName = "";
			// Sprite names do not follow the enum names in every case; for example, AllTrophies
			// uses "fathers_daughter" and FathersDaughter uses "all_trophies". This table alone
			// decides the picture for each type.
			switch (type)
			{
			case AchievementType.Sinker:
				trophieName = "sinker";
				break;
			case AchievementType.ConnoisseurOfAntiques:
				trophieName = "gardener";
				break;
			case AchievementType.Builder:
				trophieName = "builder";
				break;
			case AchievementType.Repeater:
				trophieName = "first_seed";
				break;
			case AchievementType.TRexBoss:
				trophieName = "music_lover";
				break;
			case AchievementType.TimeMashine:
				trophieName = "third_seed";
				break;
			case AchievementType.FirstPac:
				trophieName = "fourth_seed";
				break;
			case AchievementType.SecondPac:
				trophieName = "fifth_seed";
				break;
			case AchievementType.ThirdPac:
				trophieName = "sixth_seed";
				break;
			case AchievementType.FourthPac:
				trophieName = "seventh_seed";
				break;
			case AchievementType.MusicLover:
				trophieName = "second_seed";
				break;
			case AchievementType.Pupil:
				trophieName = "pupil";
				break;
			case AchievementType.TimeMasters:
				trophieName = "time_masters";
				break;
            case AchievementType.ManOfTheCentury:
				trophieName = "architect";
				break;
			case AchievementType.Expert04:
				trophieName = "expert04";
				break;
			case AchievementType.Wizard:
				trophieName = "wizard";
				break;
			case AchievementType.Boatman:
				trophieName = "boatman";
				break;
			case AchievementType.FathersDaughter:
                trophieName = "all_trophies";
                break;
			case AchievementType.Expert01:
				trophieName = "expert01";
				break;
			case AchievementType.Expert02:
				trophieName = "expert02";
				break;
			case AchievementType.Expert03:
				trophieName = "expert03";
				break;
			case AchievementType.AllTrophies:
                trophieName = "fathers_daughter";
				break;
            }
			
			// The "_alt" suffix is added only if the atlas really contains the alt sprite, so a
			// missing one falls back to the base name.
			if (useAlt && Player.Instance.achievements [(int)type] > 0) {
				//adding suffix to sprite name
				if (trophieAtlas.GetSpriteIdByName (trophieName + "_alt") > -1) {
					suffix += "_alt";
				}
			}

			// A type missing from the switch leaves the name empty, so the current sprite stays.
			if (!string.IsNullOrEmpty (trophieName)) {
				trophieName += suffix;
				trophieSprite.SetSprite (trophieAtlas, trophieName);
			}
		}
	}
}
