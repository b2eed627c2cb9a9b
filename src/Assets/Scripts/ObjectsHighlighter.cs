/*
 * Every 15 seconds, highlights each registered object whose ShouldBeHighlighted returns true,
 * first dropping destroyed entries from the registry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class ObjectsHighlighter : MonoBehaviour
    {
        [SerializeField]
        tk2dSpriteCollectionData highlightingAtlas;
        public tk2dSpriteCollectionData HighlightingAtlas { get { return highlightingAtlas; } }

        /// <summary>
        /// Seconds between highlight passes.
        /// </summary>
        const float HIGHLIGHT_ALL_OBJECTS_INTERVAL = 15f;

        float timePast;
        List<HighlightingObject> highlightingObjects = new List<HighlightingObject>();

        public void RegisterHighlightingObject(HighlightingObject ho)
        {
            // Duplicate registrations are ignored.
            if (!highlightingObjects.Contains(ho))
                highlightingObjects.Add(ho);
        }

        void HighlightObjects()
        {
            GetObjectsShouldBeHighlight().Do(x => { x.Highlight(); });
        }

        void Update()
        {
            timePast += Time.deltaTime;

            if (timePast > HIGHLIGHT_ALL_OBJECTS_INTERVAL)
            {
                // Resetting to zero discards the overshoot past the interval.
                timePast = 0f;
                HighlightObjects();
            }
        }

        List<HighlightingObject> GetObjectsShouldBeHighlight()
        {
            CleanHighlightingObjects();
            return highlightingObjects.Where(x => x.ShouldBeHighlighted()).ToList();
        }

        void CleanHighlightingObjects()
        {
            for (var i = 0; i < highlightingObjects.Count; i++)
            {
                // Unity's overloaded == reports destroyed objects as null, so entries whose object
                // was destroyed are removed.
                if (highlightingObjects[i] == null)
                {
                    highlightingObjects.RemoveAt(i);
                    // Steps back so the element shifted into slot i is also checked.
                    i--;
                }
            }
        }
    }
}
