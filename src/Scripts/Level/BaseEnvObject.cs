/*
 * Shows one environment decoration sprite chosen by its EnvironmentType, and hides the renderer
 * for the none type. Init sets the sprite from the atlas by stripping "Env_" from the enum name.
 * It then switches to a "_snow" variant when either the player setting or the caller asks for
 * snow.
 */
using UnityEngine;

namespace TimeManagerEngine
{
public class BaseEnvObject : MonoBehaviour
{
	public tk2dSpriteCollectionData objectsEnvAtlas;
	public tk2dBaseSprite spriteEnvObject;

	int	objectID;
	EnvironmentType objectType;

	public int ObjectID
	{
		get{ return objectID; }
		set{ objectID = value; }
	}

	public EnvironmentType ObjectType
	{
		get{ return objectType; }
		set{ objectType = value; }
	}

	public void Init(EnvironmentType objType, int snow = 0)
	{
		objectType = objType;

		if( objType == EnvironmentType.Env_None)
			GetComponent<Renderer>().enabled = false;
		else
		{
			spriteEnvObject.SetSprite(objectsEnvAtlas, GetSpriteName( objType ));
			GetComponent<Renderer>().enabled = true;
		}

		// The snow check runs even for Env_None and then acts on whatever sprite is currently set.
		if (Player.I.snow == 1 || snow == 1)
		{
			tk2dSprite	spr = GetComponent( typeof(tk2dSprite) ) as tk2dSprite;
			string spriteName = spr.CurrentSprite.name + "_snow";
			// A returned id of 0 is treated as "no snow variant", and in that case the current
			// sprite is kept.
			if ( spr.GetSpriteIdByName( spriteName ) != 0 )
				spr.SetSprite( spriteName );
		}
	}

	string GetSpriteName( EnvironmentType objType )
	{
		// The sprite name is the enum name with every "Env_" removed, so a value named Env_Rock
		// would map to "Rock".
		return objType.ToString().Replace("Env_","");
    }
}
}
