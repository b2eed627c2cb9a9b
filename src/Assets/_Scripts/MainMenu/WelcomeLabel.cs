/*
 * Shows a localized greeting followed by the selected profile name and updates it whenever Player
 * raises event_selectedIdChanged. It subscribes in Awake and unsubscribes in OnDestroy, so Player
 * no longer calls into a destroyed label.
 */
using UnityEngine;
using TMPro;

namespace TimeManagerEngine
{
    public class WelcomeLabel : MonoBehaviour
    {
        public TextMeshProUGUI _label;

        void Awake()
        {
            Player.Instance.event_selectedIdChanged += UpdateLabel;
            UpdateLabel(Player.Instance.SelectedId);
        }

        void OnDestroy()
        {
            Player.Instance.event_selectedIdChanged -= UpdateLabel;
        }

        void UpdateLabel(string id)
        {
            var localizedString = LocalizationManager.GetLocalizedString("title_txt_hello");
            // With a null id, only the greeting is shown.
            if (id != null) localizedString += id;
            _label.text = localizedString;
        }
    }
}
