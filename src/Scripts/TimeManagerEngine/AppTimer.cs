/*
 * Provides scaled frame deltas for game logic and for the GUI, plus a game clock that the game
 * delta advances each frame. Both scales start at 0 until DoAwake sets them to 1. Setting
 * gameTimeScale raises its event only when the new value is not approximately equal to the old
 * one.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    public class AppTimer : wqGlobalSingletonBehaviour<AppTimer>
    {
        public float gameDTime
        {
            get { return Time.deltaTime * _gameTimeScale; }
        }

        public float guiDTime
        {
            get { return Time.deltaTime * _guiTimeScale; }
        }

        private float _guiTimeScale = 0;
        public float guiTimeScale
        {
            get { return _guiTimeScale; }
            set { _guiTimeScale = value; }
        }

        public event Action<float> event_GameTimeScaleChanged;
        private float _gameTimeScale = 0;

        public float gameTimeScale
        {
            get { return _gameTimeScale; }
            set
            {
                if (!Mathf.Approximately(_gameTimeScale, value))
                {
                    _gameTimeScale = value;
                    event_GameTimeScaleChanged?.Invoke(value);
                }
            }
        }

        public float gameTime;

        public override void DoAwake()
        {
            base.DoAwake();
            _gameTimeScale = 1;
            _guiTimeScale = 1;
            // The clock starts at Unity's Time.time on awake and then grows by scaled deltas, so
            // it matches real time only while the scale stays 1.
            gameTime = Time.time;
        }

        private void Update()
        {
            gameTime += gameDTime;
        }
    }
}
