/*
 * Plays one-shot sounds and three kinds of music from clip entries set in the inspector; sound and
 * level music entries are cached by id in DoAwake. Sounds draw from a pool of non-looping
 * AudioSources that return to freeSoundSources after their clip length. Level music and shuffled
 * game music share musicSource and currentPlayingMusicClip. Each runs as a coroutine that fades
 * in, waits, fades out and repeats, and each stops the other when it starts. Extras music uses its
 * own source, silences main music first, and when done fires OnExtrasMusicStopPlaying once and
 * returns to main menu music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TimeManagerEngine
{
    public class AudioManager : wqGlobalSingletonBehaviour<AudioManager>
    {
        /// <summary>
        /// Sound and music entries are merged into one cache in DoAwake, so their ids must be
        /// unique across both lists; Dictionary.Add throws on a duplicate.
        /// </summary>
        [SerializeField] private List<AudioClipEntity> soundAudioClipEntities;
        [SerializeField] private List<AudioClipEntity> musicAudioClipEntities;
        /// <summary>
        /// Extras entries are not cached, and PlayExtrasMusic searches this list by id each time.
        /// </summary>
        public List<AudioClipEntity> extrasMusicAudioClipEntities;
        /// <summary>
        /// Pool of ids that PlayingGameMusic picks from at random.
        /// </summary>
        [SerializeField] private List<AudioClipId> gameMusicIds;

        private AudioSource musicSource;
        private AudioSource extrasMusicSource;
        private Dictionary<AudioClipId, AudioClipEntity> cachedAudioClipEntities;
        /// <summary>
        /// Idle one-shot sources. A source is taken out while its clip plays and put back when it
        /// ends, so the pool grows to the largest number of overlapping sounds.
        /// </summary>
        private List<AudioSource> freeSoundSources = new List<AudioSource>();

        private AudioClipEntity currentPlayingMusicClip;
        private AudioClipEntity currentPlayingExtrasMusicClip;

        /// <summary>
        /// With the minimum and maximum both 1, each game-music pass plays exactly one random clip,
        /// because integer Random.Range(1, 2) returns 1. The silence between passes is 0 seconds,
        /// and each fade lasts 1 second.
        /// </summary>
        private const int MIN_MUSIC_CLIPS_IN_ROW = 1;
        private const int MAX_MUSIC_CLIPS_IN_ROW = 1;
        private const int SILENCE_TIME_SECONDS = 0;
        private const float FADE_TIME_SECONDS = 1f;

        /// <summary>
        /// True while PlayingGameMusic owns musicSource. Level music and extras music check it to
        /// stop that coroutine.
        /// </summary>
        private bool gameMusicPlayingNow;

        private Coroutine musicCoroutine;
        private Coroutine extrasMusicCoroutine;
        private Coroutine gameMusicCoroutine;

        /// <summary>
        /// Applies a volume change at once; for example, MusicVolume 50 with clip Volume 0.8 gives
        /// 0.4. Fades in progress also recompute their target every frame.
        /// </summary>
        public void UpdateMusic()
        {
            if (currentPlayingMusicClip != null)
            {
                musicSource.volume = (Player.Instance.MusicVolume / 100f) * currentPlayingMusicClip.Volume;
            }
        }

        /// <summary>
        /// Adds the AudioListener and two looping sources, one for main music and one for extras,
        /// before building the id cache.
        /// </summary>
        public override void DoAwake()
        {
            base.DoAwake();
            Player.I.event_music_volume_changed += UpdateMusic;
            gameObject.AddComponent<AudioListener>();
            musicSource = CreateNewAudioSource(true);
            extrasMusicSource = CreateNewAudioSource(true);

            cachedAudioClipEntities = new Dictionary<AudioClipId, AudioClipEntity>();
            if (soundAudioClipEntities != null)
            {
                foreach (var rowItem in soundAudioClipEntities)
                {
                    cachedAudioClipEntities.Add(rowItem.Id, rowItem);
                }
            }

            if (musicAudioClipEntities != null)
            {
                foreach (var rowItem in musicAudioClipEntities)
                {
                    cachedAudioClipEntities.Add(rowItem.Id, rowItem);
                }
            }
        }

        private AudioSource CreateNewAudioSource(bool loopAudio)
        {
            var newAudioSource = gameObject.AddComponent<AudioSource>();
            newAudioSource.loop = loopAudio;
            return newAudioSource;
        }

        #region Control region

        public void StopAllTasks()
        {
            StopAllCoroutines();
        }

        #endregion

        #region Sounds region

        /// <summary>
        /// A non-zero delay re-enters this method through PlaySoundDelayed with delay 0. An id
        /// missing from the cache puts the taken source back and plays nothing. Otherwise a
        /// coroutine releases the source after the clip's length.
        /// </summary>
        public void PlaySound(AudioClipId soundId, float delay = 0f)
        {

            if (!delay.Equals(0))
            {
                StartCoroutine(PlaySoundDelayed(soundId, delay));
                return;
            }

            if (freeSoundSources.Count == 0)
            {
                freeSoundSources.Add(CreateNewAudioSource(false));
            }

            AudioSource source = freeSoundSources[0];
            freeSoundSources.Remove(source);

            if (!cachedAudioClipEntities.ContainsKey(soundId))
            {
                freeSoundSources.Add(source);
                return;
            }

            source.clip = cachedAudioClipEntities[soundId].TargetAudioClip;
            source.volume = cachedAudioClipEntities[soundId].Volume * (Player.Instance.SoundVolume / 100f);
            source.Play();
            StartCoroutine(MakeSoundAudioSourceFree(source, cachedAudioClipEntities[soundId].TargetAudioClip.length));
        }

        private IEnumerator MakeSoundAudioSourceFree(AudioSource source, float delay)
        {
            yield return new WaitForSeconds(delay);
            source.Stop();
            freeSoundSources.Add(source);
        }


        private IEnumerator PlaySoundDelayed(AudioClipId soundId, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlaySound(soundId);
        }

        #endregion Sounds region

        #region Music region

        /// <summary>
        /// Chooses the theme from Player.I.CurrentLevel, giving each level_world range its own
        /// track. Past level_world4, levels 51 to 60 map in order to the four themes, and anything
        /// else gets the jungle track. Example: level 57, when past level_world4, plays the ice
        /// track.
        /// </summary>
        public void PlayMusic(int levelID)
        {
            if (Player.I.CurrentLevel <= Player.level_world1)
            {
                PlayMusic(AudioClipId.music_world1_jungle);
            }
            else if (Player.I.CurrentLevel > Player.level_world1 && Player.I.CurrentLevel <= Player.level_world2)
            {
                PlayMusic(AudioClipId.music_world2_desert);
            }
            else if (Player.I.CurrentLevel > Player.level_world2 && Player.I.CurrentLevel <= Player.level_world3)
            {
                I.PlayMusic(AudioClipId.music_world3_ice);
            }
            else if (Player.I.CurrentLevel > Player.level_world3 && Player.I.CurrentLevel <= Player.level_world4)
            {
                I.PlayMusic(AudioClipId.music_world4_volcano);
            }
            else
            {
                switch (Player.I.CurrentLevel)
                {
                    case 51:
                    case 52:
                        PlayMusic(AudioClipId.music_world1_jungle);
                        break;
                    case 53:
                    case 54:
                    case 55:
                        PlayMusic(AudioClipId.music_world2_desert);
                        break;
                    case 56:
                    case 57:
                    case 58:
                        PlayMusic(AudioClipId.music_world3_ice);
                        break;
                    case 59:
                    case 60:
                        PlayMusic(AudioClipId.music_world4_volcano);
                        break;
                    default:
                        PlayMusic(AudioClipId.music_world1_jungle);
                        break;
                }
            }
        }

        /// <summary>
        /// Compares by reference with the current entry, so requesting the clip already playing
        /// does not restart it. An id not in the cache throws KeyNotFoundException from the
        /// indexer.
        /// </summary>
        public void PlayMusic(AudioClipId musicId)
        {
            if (currentPlayingMusicClip != cachedAudioClipEntities[musicId])
            {
                if (musicCoroutine != null)
                {
                    StopCoroutine(musicCoroutine);
                }

                musicCoroutine = StartCoroutine(PlayingMusic(musicId));
            }
        }

        /// <summary>
        /// Stops game music, then fades out whatever was playing. On the first call nothing is
        /// current, so music starts with only a fade-in.
        /// </summary>
        private IEnumerator PlayingMusic(AudioClipId musicId)
        {
            if (gameMusicPlayingNow)
            {
                StopCoroutine(gameMusicCoroutine);
                gameMusicPlayingNow = false;
            }

            // To check If Played on Start - need to play with fade
            if (currentPlayingMusicClip != null)
            {
                yield return StartCoroutine(MusicFadeOut());
            }

            // Each pass restarts the clip from its beginning: a 1 second fade-in, a wait of the
            // clip length minus 2 seconds, and a 1 second fade-out. A 60 second clip therefore
            // replays about every 60 seconds, and the loop ends only when the coroutine is
            // stopped.
            while (true)
            {
                if (cachedAudioClipEntities.ContainsKey(musicId))
                {
                    currentPlayingMusicClip = cachedAudioClipEntities[musicId];

                    musicSource.clip = currentPlayingMusicClip.TargetAudioClip;
                    musicSource.volume = 0;
                    musicSource.Play();
                }

                yield return StartCoroutine(MusicFadeIn());
                yield return new WaitForSeconds(currentPlayingMusicClip.TargetAudioClip.length - 2);
                yield return StartCoroutine(MusicFadeOut());
            }
        }

        #endregion Music region

        #region Game Music region

        /// <summary>
        /// Starts the shuffled game-music loop unless it is already running.
        /// </summary>
        public void PlayGameMusic()
        {
            if (!gameMusicPlayingNow) gameMusicCoroutine = StartCoroutine(PlayingGameMusic());
        }

        private IEnumerator PlayingGameMusic()
        {
            if (gameMusicPlayingNow)
            {
                yield break;
            }
            else
            {
                // Level music is stopped and faded out before the flag is set, so its coroutine no
                // longer writes to musicSource during the fade.
                if (musicCoroutine != null)
                {
                    StopCoroutine(musicCoroutine);
                    yield return StartCoroutine(MusicFadeOut());
                    musicCoroutine = null;
                }

                gameMusicPlayingNow = true;

                while (true)
                {
                    // A fresh copy of gameMusicIds is trimmed by removing random entries until
                    // musicCount remain. Each remaining clip then gets the same fade cycle as
                    // level music.
                    List<AudioClipId> clipsForPlaying = new List<AudioClipId>();

                    if (gameMusicIds != null)
                    {
                        foreach (var gameMusicId in gameMusicIds)
                        {
                            clipsForPlaying.Add(gameMusicId);
                        }

                        int musicCount = Random.Range(MIN_MUSIC_CLIPS_IN_ROW, MAX_MUSIC_CLIPS_IN_ROW + 1);

                        while (clipsForPlaying.Count > musicCount)
                        {
                            clipsForPlaying.RemoveAt(Random.Range(0, clipsForPlaying.Count));
                        }

                        foreach (var clipForPlaying in clipsForPlaying)
                        {
                            currentPlayingMusicClip = cachedAudioClipEntities[clipForPlaying];

                            musicSource.clip = currentPlayingMusicClip.TargetAudioClip;
                            musicSource.volume = 0;
                            musicSource.Play();

                            yield return StartCoroutine(MusicFadeIn());
                            yield return new WaitForSeconds(currentPlayingMusicClip.TargetAudioClip.length - 2);
                            yield return StartCoroutine(MusicFadeOut());
                        }
                    }
                    else
                    {
                        yield break;
                    }

                    yield return new WaitForSeconds(SILENCE_TIME_SECONDS);
                }
            }
        }


        /// <summary>
        /// Volume is endValue times (1 - elapsed/FADE_TIME_SECONDS); for example, endValue 0.6 at
        /// 0.5 s gives 0.3. The target is recomputed each frame, so volume changes take effect
        /// mid-fade. The last line pins 0 because the final frame can stop above it.
        /// </summary>
        private IEnumerator MusicFadeOut()
        {
            float _elapsedTime = 0f;
            while (_elapsedTime <= FADE_TIME_SECONDS)
            {
                float endValue = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
                float step = ((_elapsedTime / FADE_TIME_SECONDS) * endValue);

                musicSource.volume = Mathf.MoveTowards(endValue, 0, step);

                _elapsedTime += Time.deltaTime;
                yield return null;
            }

            musicSource.volume = 0;
        }

        /// <summary>
        /// Fades from the volume found at the start to the current target, moving by
        /// elapsed/FADE_TIME_SECONDS times the distance. For example, from 0 to 0.6 the volume is
        /// 0.15 at 0.25 s. The last line sets the exact target because the final frame may stop
        /// short.
        /// </summary>
        private IEnumerator MusicFadeIn()
        {
            float _elapsedTime = 0f;
            float _cachedVolume = musicSource.volume;

            while (_elapsedTime <= FADE_TIME_SECONDS)
            {
                float endValue = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
                float step = ((_elapsedTime / FADE_TIME_SECONDS) * Mathf.Abs((_cachedVolume - endValue)));

                musicSource.volume = Mathf.MoveTowards(_cachedVolume, endValue, step);

                _elapsedTime += Time.deltaTime;
                yield return null;
            }

            musicSource.volume = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
        }

        #endregion

        #region Extras Music region

        /// <summary>
        /// Fired and then cleared when extras music ends, is stopped or is replaced, so each
        /// subscription fires at most once.
        /// </summary>
        public event Action OnExtrasMusicStopPlaying;

        /// <summary>
        /// Stops a running extras coroutine without firing its callback. The new coroutine fires
        /// any pending callback first.
        /// </summary>
        public void StartPlayExtrasMusic(AudioClipId clipId)
        {
            if (_extrasCoroutine != null)
            {
                StopCoroutine(_extrasCoroutine);
            }
            _extrasCoroutine = StartCoroutine(PlayExtrasMusic(clipId));
        }

        private Coroutine _extrasCoroutine;

        /// <summary>
        /// Does nothing unless extras music is running. Otherwise it stops the source, fires and
        /// clears the callback, and returns to main menu music, the same steps the stopped
        /// coroutine would have run at its end.
        /// </summary>
        public void StopPlayExtrasMusic()
        {
            if (_extrasCoroutine != null)
            {
                extrasMusicSource.Stop();
                isPlaingExtrasMusic = false;
                StopCoroutine(_extrasCoroutine);
                _extrasCoroutine = null;
                if (OnExtrasMusicStopPlaying != null)
                {
                    OnExtrasMusicStopPlaying();
                    OnExtrasMusicStopPlaying = null;
                }
                PlayMusic(AudioClipId.music_main_menu);
            }
        }

        /// <summary>
        /// Set while an extras clip plays. When a new clip starts while it is set, main music is
        /// already silent and the fade-out is skipped.
        /// </summary>
        private bool isPlaingExtrasMusic;
        
        private IEnumerator PlayExtrasMusic(AudioClipId clipId)
        {
            if (OnExtrasMusicStopPlaying != null)
            {
                OnExtrasMusicStopPlaying();
                OnExtrasMusicStopPlaying = null;
            }

            // Only the first extras clip in a row fades out main music and stops both main music
            // coroutines. It clears currentPlayingMusicClip so the later PlayMusic call is not
            // taken as a repeat.
            if (!isPlaingExtrasMusic)
            {
                if (currentPlayingMusicClip != null)
                {
                    yield return MusicFadeOut();
                }
                if (musicCoroutine != null)
                {
                    StopCoroutine(musicCoroutine);
                }
                if (gameMusicPlayingNow)
                {
                    StopCoroutine(gameMusicCoroutine);
                    gameMusicPlayingNow = false;
                }
                musicCoroutine = null;
                currentPlayingMusicClip = null;
            }

            isPlaingExtrasMusic = true;

            currentPlayingExtrasMusicClip = extrasMusicAudioClipEntities.Find(x => x.Id == clipId);

            extrasMusicSource.clip = currentPlayingExtrasMusicClip.TargetAudioClip;
            extrasMusicSource.volume = 0;
            extrasMusicSource.Play();

            yield return StartCoroutine(ExtrasMusicFadeIn());
            // The clip plays once with the same fade cycle; afterwards the callback fires and main
            // menu music resumes.
            yield return new WaitForSeconds(currentPlayingExtrasMusicClip.TargetAudioClip.length - 2);
            yield return StartCoroutine(ExtrasMusicFadeOut());
            if (OnExtrasMusicStopPlaying != null)
            {
                OnExtrasMusicStopPlaying();
                OnExtrasMusicStopPlaying = null;
            }
            isPlaingExtrasMusic = false;
            _extrasCoroutine = null;
            PlayMusic(AudioClipId.music_main_menu);
        }

        /// <summary>
        /// Uses the same curves as MusicFadeOut and MusicFadeIn, applied to extrasMusicSource with
        /// the extras clip's volume.
        /// </summary>
        private IEnumerator ExtrasMusicFadeOut()
        {
            float _elapsedTime = 0f;
            while (_elapsedTime <= FADE_TIME_SECONDS)
            {
                float endValue = currentPlayingExtrasMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
                float step = ((_elapsedTime / FADE_TIME_SECONDS) * endValue);

                extrasMusicSource.volume = Mathf.MoveTowards(endValue, 0, step);

                _elapsedTime += Time.deltaTime;
                yield return null;
            }

            extrasMusicSource.volume = 0;
        }

        private IEnumerator ExtrasMusicFadeIn()
        {
            float _elapsedTime = 0f;
            float _cachedVolume = extrasMusicSource.volume;

            while (_elapsedTime <= FADE_TIME_SECONDS)
            {
                float endValue = currentPlayingExtrasMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
                float step = ((_elapsedTime / FADE_TIME_SECONDS) * Mathf.Abs((_cachedVolume - endValue)));

                extrasMusicSource.volume = Mathf.MoveTowards(_cachedVolume, endValue, step);

                _elapsedTime += Time.deltaTime;
                yield return null;
            }

            extrasMusicSource.volume = currentPlayingExtrasMusicClip.Volume *
                                       (Player.Instance.MusicVolume / 100f);
        }

        #endregion
    }
}
