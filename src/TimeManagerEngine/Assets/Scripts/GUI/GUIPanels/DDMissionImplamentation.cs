namespace DayD.Mission
{
    using TimeManagerEngine;
    using UnityEngine;

    /// <summary>
    /// Shows the mission message (StartMessage) after the goals panel,
    /// outside the window manager, and hides it when the player starts.
    /// </summary>
    public class DDMissionImplamentation : wqLocalSingletonBehaviour<DDMissionImplamentation>
    {
        [SerializeField]
        private StartMessage missionMessage;

        public void OpenPanel()
        {
            missionMessage.gameObject.SetActive(true);
        }

        public void ClosePanel()
        {
            missionMessage.gameObject.SetActive(false);
        }
    }
}
