using System;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// One row of AudioManager's sound, music and extras lists.
    /// </summary>
    [Serializable]
    public class AudioClipEntity
    {
        public AudioClipId Id;
        public AudioClip TargetAudioClip;
        /// <summary>
        /// Multiplied by the player's volume, which is 0–100 scaled to 0–1.
        /// </summary>
        public float Volume = 1f;
    }
}
