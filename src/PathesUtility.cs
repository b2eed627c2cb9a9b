/*
 * Highlights the obstacle-containing paths needed to perform an object's primary action; a null
 * object or one with a disabled UI item clears the highlight.
 */
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class PathesUtility : wqLocalSingletonBehaviour<PathesUtility>
    {
        public void HighlightPathesForObject(BaseObject obj)
        {
            if (obj == null || !obj.uiItem.enabled)
            {
                PathesHighlighter.I.HighlightPathes(null);
                return;
            }

                var primAction = GameLogicManager.I.GetAvailableAction(obj, false);
                var primActionUsers = GameLogicManager.I.GetWorkersAmountForAction(obj, primAction);
                // Only the keys of the returned path map are used.
                var pathes = ObjectsManager.I.GetPathesToPerformAction(obj, primActionUsers.WorkersTypes, true).Keys.Where(a => a.ContainsObstacle).ToList();
                PathesHighlighter.I.HighlightPathes(pathes);
        }
    }
}
