/*
 * Shows the localized string for an id in the Text component on the same object, refreshed each
 * time the id is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TimeManagerEngine
{
    public class LocalizationItem : MonoBehaviour
    {
        private string stringId;

        public string StringId
        {
            get { return stringId; }
            set
            {
                stringId = value;
                GetComponent<Text>().text = LocalizationManager.GetLocalizedString(stringId);
            }
        }
    }
}
