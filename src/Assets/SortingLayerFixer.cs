/*
 * Moves every Renderer and Canvas under this object, inactive ones included, onto the sorting
 * layer named in the inspector; the pass is run by hand from the component's context menu.
 */
using UnityEngine;

public class SortingLayerFixer : MonoBehaviour {


    public string sortinglayer;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    [ContextMenu ("Apply")]
    void Apply()
    {
        int id = SortingLayer.NameToID(sortinglayer);
        // A -1 id is reported as an error, and the method returns before any child is changed.
        if (id == -1)
        {
            Debug.LogError("Invalid Sorting Layer");
            return;
        }

        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (var item in renderers)
        {
            item.sortingLayerID = id;
        }

        Canvas[] canvases = GetComponentsInChildren<Canvas>(true);
        foreach (var item in canvases)
        {
            item.sortingLayerID = id;
        }
    }
}
