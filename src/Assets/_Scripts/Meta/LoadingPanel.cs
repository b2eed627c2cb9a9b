/*
 * Plays the "Show" animation when the panel begins showing and the "Hide" animation once showing
 * has finished.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class LoadingPanel : wqWindowCustomClip
    {
        [SerializeField] private Animation m_Animation;

        private bool m_Show;
        private bool m_Hide;

        protected override void OnStartShow()
        {
            m_Animation.Play("Show");
        }

        protected override void OnFinishShow()
        {
            m_Animation.Play("Hide");
        }
    }
}
