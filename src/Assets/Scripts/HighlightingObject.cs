using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Put on a map object: ObjectsHighlighter makes it pulse now and then as a hint while the player could give it its action.
	/// </summary>
	public class HighlightingObject : MonoBehaviour
	{
		BaseMapObject mapObject;

		void Start()
		{
			mapObject = GetComponent<BaseMapObject>();

			ObjectsHighlighter highlighter = FindObjectOfType<ObjectsHighlighter>();
			if (highlighter)
				highlighter.RegisterHighlightingObject(this);
		}

		public bool ShouldBeHighlighted()
		{
			if (!mapObject.uiItem.enabled)
				return false;

			ActionType action = GameLogicManager.I.GetAvailableAction(mapObject, false);

			return action != ActionType.Act_None &&
				   Player.I.ResourcesHave.IsEnoughResources(GameLogicManager.I.GetResourcesAmountForAction(action, mapObject)) &&
				   GameLogicManager.I.PathExists(action, mapObject);
		}

		public void Highlight()
		{
			mapObject.SmoothHighlight();
		}
	}
}
