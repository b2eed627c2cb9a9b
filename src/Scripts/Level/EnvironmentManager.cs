/*
 * Builds the level's environment objects from loaded data and destroys them on request. LoadData
 * first collects the types that have their own prefab in _environments. For each entry it computes
 * a position in the shared tempPos, then instantiates either that dedicated prefab or the generic
 * base object. The generic object is parented under this manager and initialised with its id and
 * type. Every created object goes into objectsList so ClearAll can destroy them immediately.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
public class EnvironmentManager : wqLocalSingletonBehaviour<EnvironmentManager>
{
	public GameObject baseEnvObjectPrefab;

    [SerializeField]
    List<EnvironmentPrefab> _environments;
    List<BaseEnvObject>     objectsList = new List<BaseEnvObject>();
	Vector3					tempPos		= Vector3.zero;
    GameObject tempGameObj;
    BaseEnvObject tempEnvObj;

    public void ClearAll()
	{
		// DestroyImmediate removes each object at once instead of at the end of the frame.
		foreach(BaseEnvObject obj in objectsList)
			DestroyImmediate( obj.gameObject );

		objectsList.Clear();

	}

    public void LoadData( List<LDEnvObject> env_objects, int snow )
	{
	    List<EnvironmentType>  animatedTypes = new List<EnvironmentType>();

        foreach (EnvironmentPrefab envPrefab in _environments)
	        animatedTypes.Add( envPrefab.EnvironmentType );

	    foreach(LDEnvObject envObj in env_objects)
		{
			tempPos.x = envObj.pos_x;
			tempPos.y = envObj.pos_y;
			// Depth grows by 0.0001 per unit of y, so objects order by height; e.g. y 500 adds
			// 0.05 to the manager's z.
			tempPos.z = transform.position.z + tempPos.y*0.0001f;

			// Both flag station types instead sit one whole unit past the manager's z, well
			// outside the small y-based offsets.
			if(envObj.type==((int)EnvironmentType.kEnv_FlagStation_Main) ||
			    envObj.type==((int)EnvironmentType.kEnv_FlagStation_Station))
				tempPos.z = transform.position.z + 1;

		    // Both helpers read tempPos, which is set just above, so it has to be filled before
		    // either of them is called.
		    if (animatedTypes.Contains((EnvironmentType) envObj.type))
		        InstantiateAnimatiedEvironmentObject(tempGameObj, envObj);
		    else
		        InstantiateEnvironmentObject(tempGameObj, envObj);		    
	    }
    }

    /// <summary>
    /// Dedicated prefabs are placed at tempPos but are neither reparented under the manager nor
    /// passed through Init.
    /// </summary>
    private void InstantiateAnimatiedEvironmentObject(GameObject gameObject, LDEnvObject obj)
    {
        GameObject animatedObj = Instantiate(GetEnvironmentPrefab((EnvironmentType) obj.type), tempPos, Quaternion.identity);
        tempEnvObj = animatedObj.GetComponent<BaseEnvObject>();
        objectsList.Add(tempEnvObj);
    }

    private void InstantiateEnvironmentObject(GameObject gameObject, LDEnvObject obj)
    {
        GameObject objectGO = Instantiate(baseEnvObjectPrefab, tempPos, Quaternion.identity);
        objectGO.transform.parent = transform;

        tempEnvObj = objectGO.GetComponent<BaseEnvObject>();
        tempEnvObj.ObjectID = obj.id;
        tempEnvObj.Init((EnvironmentType)obj.type);

        objectsList.Add(tempEnvObj);
    }

    /// <summary>
    /// Returns the prefab of the first entry whose type matches, or null when the type has no
    /// entry.
    /// </summary>
    GameObject GetEnvironmentPrefab( EnvironmentType environmentType )
    {
        foreach (EnvironmentPrefab env in _environments)
            if (env.EnvironmentType == environmentType)
                return env.EnvirnmentPrefab;

        return null;
    }
}
}
