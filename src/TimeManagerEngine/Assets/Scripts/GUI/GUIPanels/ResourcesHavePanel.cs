/*
 * Keeps four text labels in step with the player's food, wood, stone and gem counts by listening
 * to the player's resource-change event.
 */
namespace TimeManagerEngine
{
    using UnityEngine;

    /// <summary>
    /// Show count of resources that player has.
    /// </summary>
    public class ResourcesHavePanel : MonoBehaviour
    {
        public tk2dTextMesh valueFood;
        public tk2dTextMesh valueWood;
        public tk2dTextMesh valueStone;
        public tk2dTextMesh valueGem;

        private void Start()
        {
            Player.Instance.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;

            // Calling the handler once with the current amounts fills the labels at start instead
            // of waiting for the first change.
            Handleevent_resourcesAmountChanged(Player.Instance.ResourcesHave);
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the player's event from calling into this panel after it is
            // destroyed.
            Player.Instance.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;
        }

        private void Handleevent_resourcesAmountChanged(ResourcesAmount obj)
        {
            valueFood.text = obj.food.ToString();
            valueWood.text = obj.wood.ToString();
            valueStone.text = obj.stone.ToString();
            valueGem.text = obj.gem.ToString();

            // Commit makes each tk2d text mesh show its new text.
            valueFood.Commit();
            valueWood.Commit();
            valueStone.Commit();
            valueGem.Commit();
        }
    }
}
