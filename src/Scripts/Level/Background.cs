/*
 * When the scene starts, picks the background sprite and turns on one optional particle pack
 * according to the player's current level.
 */
using UnityEngine;

namespace TimeManagerEngine
{
public class Background : MonoBehaviour
{
	public tk2dSpriteCollectionData backAtlas;
	public tk2dBaseSprite           backSprite;
	
	public GameObject m_ParticlesPack01;
	public GameObject m_ParticlesPack02;
	public GameObject m_ParticlesPack03;
	public GameObject m_ParticlesPack04;
	public GameObject m_ParticlesPack05;

	void Start()
	{
		// The bounds are inclusive upper limits: levels up to 13 use the first world, 14–25 the
		// second, 26–38 the snow world and 39–50 the fourth. For example, level 26 selects
		// bg_world_snow and pack 3. An unassigned pack is simply skipped.
		if (Player.I.CurrentLevel <=13)
		{
			backSprite.SetSprite (backAtlas, "bg_world_1");

			if (m_ParticlesPack01 != null)
				m_ParticlesPack01.SetActive(true);
		}
		else if (Player.I.CurrentLevel <=25)
		{
			backSprite.SetSprite (backAtlas, "bg_world_2");

			if (m_ParticlesPack02 != null)
				m_ParticlesPack02.SetActive(true);
		}
		else if (Player.I.CurrentLevel <=38)
		{
			backSprite.SetSprite (backAtlas, "bg_world_snow");

			if (m_ParticlesPack03 != null)
				m_ParticlesPack03.SetActive(true);
		}
		else if (Player.I.CurrentLevel <=50)
		{
			backSprite.SetSprite (backAtlas, "bg_world_4");

			if (m_ParticlesPack04 != null)
				m_ParticlesPack04.SetActive(true);
		}
		else // 50+
		{
			backSprite.SetSprite (backAtlas, "bg_world_5");

			if (m_ParticlesPack05 != null)
				m_ParticlesPack05.SetActive(true);
		}

	}
}
}
