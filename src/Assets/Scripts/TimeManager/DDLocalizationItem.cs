/*
 * Shows localized text in the scene's DDText UI Text, which Awake finds once, so SetText needs
 * Awake to have run; SetText turns each literal backslash-n into a real line break.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace TimeManagerEngine
{
    public class DDLocalizationItem : MonoBehaviour
    {
        public string stringId;
        private tk2dTextMesh textMesh;
        UnityEngine.UI.Text currentText;

        void Awake()
        {
            currentText = GameObject.Find("DDText").GetComponent<UnityEngine.UI.Text>();
        }

        public void SetText(string _stringId)
        {
            currentText.text = LocalizationManager.GetLocalizedString(_stringId).Replace("\\n", Environment.NewLine);
        }
    }
}
