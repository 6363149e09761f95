/*
 * Routes sound effects and background music through one scene instance reached by static methods,
 * which do nothing when no instance exists. Music changes run as a fade-out followed by a fade-in:
 * PlayMusicInternal and EnableMusicInternal only set flags, timers and the queued track, and
 * Update advances them each frame. Because the fade-out runs first, a queued next track starts
 * only once the current one has stopped. A separate time scale is eased toward a target every
 * frame and written into the current track's pitch. While music is disabled or paused, the
 * requested track is remembered, and enabling music resumes it with a fade-in.
 */
using UnityEngine;



public class SoundSystem : MonoBehaviour
{
                /// <summary>
                /// Copied from the current track's volume each frame in Update; it stays at -1
                /// until a track exists and keeps its last value once the track is dropped.
                /// </summary>
                public float currentVolume = -1;
                /// <summary>
                /// Assigned in the constructor and again in Start, so the static methods reach
                /// whichever instance assigned it last.
                /// </summary>
                static SoundSystem Instance = null;

                AudioSource m_CurrentMusic = null;
                /// <summary>
                /// Track queued to start once the running fade-out finishes; null means the
                /// fade-out ends in silence.
                /// </summary>
                AudioSource m_NextMusic = null;

                /// <summary>
                /// Both timers count down seconds of RealTime.deltaTime; a negative value means the
                /// fade is over or there was nothing to fade.
                /// </summary>
                float m_FadeInTimer = -1;
                float m_FadeOutTimer = -1;
                const float m_FadeTimeInSecs = 1.0f;

                bool m_IsFadingOut = false;
                bool m_IsFadingIn = false;

                /// <summary>
                /// Volume that a fade-in climbs to.
                /// </summary>
                public float m_MusicTargetVolume = 0.75f;
                /// <summary>
                /// False while music is disabled or paused here, separately from the player's music
                /// setting.
                /// </summary>
                bool m_IsMusicEnabled = true;

                /// <summary>
                /// Track to resume when music is enabled again.
                /// </summary>
                AudioSource m_LastMusic;

                /// <summary>
                /// Pitch multiplier currently applied to the music; it is eased toward
                /// m_TimeScaleTarget in Update.
                /// </summary>
                public float m_TimeScale = 1.0f;
                private float m_TimeScaleTarget = 1.0f;

                SoundSystem()
                {
                                Instance = this;
                }

                public static void PlaySoundEffect (AudioSource sfx)
                {
                                if (Instance) {
                                                Instance.PlaySoundEffectInternal (sfx, 0);
                                }
                }

                public static void PlaySoundEffect (AudioSource sfx, float delay)
                {
                                if (Instance) {
                                                Instance.PlaySoundEffectInternal (sfx, delay);
                                }
                }

                public static void PlayMusic (AudioSource music)
                {
                                if (Instance) {
                                                Instance.PlayMusicInternal (music);
                                }
                }

                public static void StopMusic ()
                {
                                if (Instance) {
                                                Instance.PlayMusicInternal (null);
                                }
                }

                void PlayMusicInternal (AudioSource music)
                {
                                //no music, don't risk changing the track

                                // Also while paused: the track is kept for the resume.
                                if (!Player.IsMusicEnabled () || !m_IsMusicEnabled) {
                                                // Remember the request with its volume zeroed so
                                                // that resuming fades it in from silence; a null
                                                // request clears the remembered track.
                                                m_LastMusic = music;
                                                if (music != null) {
                                                                m_LastMusic.volume = 0;
                                                }

                                                return;
                                }

                                // Ignore a request for the track already playing, or for the track
                                // a running fade-out is already heading to; the null check keeps a
                                // stop request from being swallowed while a track plays.
                                if (m_CurrentMusic == music || (m_NextMusic == music && music != null && m_CurrentMusic != null))
                                                return;

                                m_NextMusic = music;

                                // Every change begins with a fade-out; with no current track the
                                // timer is -1, so the next Update switches to the new track at
                                // once.
                                m_IsFadingOut = true;
                                m_IsFadingIn = false;

                                if (m_CurrentMusic != null)
                                                m_FadeOutTimer = m_FadeTimeInSecs;
                                else
                                                m_FadeOutTimer = -1;
                }

                void PlaySoundEffectInternal (AudioSource sfx, float delay)
                {
                                if (!Player.IsSoundEnabled ()) {
                                                //no sound, no sound effect
                                                return;
                                }

                                if (sfx == null)
                                                return;

                                // The delay is in seconds.
                                sfx.PlayDelayed (delay);
                }

                public static void SlowDownMusic (float timeSpeed)
                {
                                if (Instance) {
                                                Instance.SlowDownMusicInternal (timeSpeed);
                                }
                }

                void SlowDownMusicInternal (float timeSpeed)
                {
                                // Only the target is stored; Update eases the pitch toward it.
                                m_TimeScaleTarget = timeSpeed;
                }

                public static void EnableMusic (bool enableMusic)
                {
                                if (Instance) {
                                                Instance.EnableMusicInternal (enableMusic);
                                }
                }

                public static void PauseMusic (bool pauseMusic)
                {
                                // Unpausing is ignored when the player has music turned off, so
                                // ending a pause cannot switch music on.
                                if (pauseMusic == false && Player.IsMusicEnabled () == false)
                                                return;

                                if (Instance) {
                                                Instance.EnableMusicInternal (!pauseMusic);
                                }
                }

                void EnableMusicInternal (bool enableMusic)
                {
                                // Repeated calls with the same value return early, so the
                                // remembered track is not overwritten.
                                if (m_IsMusicEnabled == enableMusic)
                                                return;

                                m_IsMusicEnabled = enableMusic;

                                if (!enableMusic) {
                                                // Remember the playing track and fade it out; if a
                                                // fade-out is already running or nothing plays,
                                                // nothing is remembered and that fade simply
                                                // finishes.
                                                if (m_CurrentMusic != null && !m_IsFadingOut) {
                                                                m_IsFadingOut = true;
                                                                m_IsFadingIn = false;
                                                                m_FadeOutTimer = m_FadeTimeInSecs;
                                                                m_LastMusic = m_CurrentMusic;
                                                } else {
                                                                m_LastMusic = null;
                                                }

                                                // Dropping the queued track makes the running
                                                // fade-out end in silence.
                                                m_NextMusic = null;
                                } else {
                                                if (m_LastMusic != null) {
                                                                // Resume the remembered track, which may be one
                                                                // requested while disabled with volume 0, and fade
                                                                // it in from its current volume.
                                                                m_CurrentMusic = m_LastMusic;

                                                                m_CurrentMusic.pitch = m_TimeScale;

                                                                // A track that a finished fade-out stopped is
                                                                // started again with Play.
                                                                if (m_CurrentMusic.isPlaying == false) {
                                                                                m_CurrentMusic.Play ();
                                                                }

                                                                m_IsFadingIn = true;
                                                                m_IsFadingOut = false;

                                                                m_FadeInTimer = m_FadeTimeInSecs; 
                                                }
                                }
                }

                void Start ()
                {
                                Instance = this;

                                // Start from the player's saved music setting.
                                m_IsMusicEnabled = Player.IsMusicEnabled ();
                }

                void Update ()
                {
                                //time speed

                                if (m_TimeScaleTarget != m_TimeScale) {
                                                // Exponential easing at a rate of twice the frame
                                                // time; at 0.016 s per frame a is 0.032, so easing
                                                // from 1.0 toward 0.5 gives 0.984 after one frame.
                                                float a = RealTime.deltaTime * 2;
                                                m_TimeScale = a * m_TimeScaleTarget + (1f - a) * m_TimeScale;

                                                // Snap once within 0.01, so the inequality above
                                                // stops holding and the easing ends.
                                                if (Mathf.Abs (m_TimeScale - m_TimeScaleTarget) < 0.01f)
                                                                m_TimeScale = m_TimeScaleTarget;

                                                if (m_CurrentMusic != null) {
                                                                m_CurrentMusic.pitch = m_TimeScale;
                                                }
                                }

                                if (m_CurrentMusic != null)
                                                currentVolume = m_CurrentMusic.volume;

                                // Fade-out runs before fade-in, so a track switched in by
                                // UpdateFadingOut starts its fade-in in the same frame.
                                UpdateFadingOut ();
                                UpdateFadingIn ();

                }




                void UpdateFadingIn ()
                {
                                if (!m_IsFadingIn)
                                                return;

                                // The fade ends only once the timer has dropped below zero, a
                                // frame or more after the target volume was set.
                                if (m_FadeInTimer < 0) {
                                                m_IsFadingIn = false;

                                                return;
                                }

                                if (m_CurrentMusic != null) {
                                                m_FadeInTimer -= RealTime.deltaTime;
                                                // Within the last frame the target is set exactly;
                                                // otherwise the remaining gap shrinks by frame time
                                                // over time left, so volume 0, target 0.75, 0.5 s
                                                // left and a 0.1 s frame give 0.15.
                                                if (m_FadeInTimer <= RealTime.deltaTime) {
                                                                m_CurrentMusic.volume = m_MusicTargetVolume;
                                                } else {
                                                                float nextStep = m_MusicTargetVolume - m_CurrentMusic.volume;

                                                                m_CurrentMusic.volume = m_CurrentMusic.volume + (nextStep * (RealTime.deltaTime / m_FadeInTimer));
                                                }
                                }
                }

                void UpdateFadingOut ()
                {
                                if (!m_IsFadingOut)
                                                return;

                                // The fade-out is finished or had no track: stop and drop the old
                                // track, then start any queued track silently at the current pitch
                                // and begin its fade-in.
                                if (m_FadeOutTimer < 0) {
                                                if (m_CurrentMusic != null) {
                                                                m_CurrentMusic.Stop ();
                                                                m_CurrentMusic = null;
                                                }

                                                m_IsFadingOut = false;

                                                if (m_NextMusic != null) {
                                                                m_IsFadingIn = true;
                                                                m_CurrentMusic = m_NextMusic;
                                                                m_FadeInTimer = m_FadeTimeInSecs;
                                                                m_CurrentMusic.volume = 0;
                                                                m_CurrentMusic.pitch = m_TimeScale;
                                                                m_CurrentMusic.Play ();

                                                                m_NextMusic = null;
                                                }

                                                return;
                                }

                                if (m_CurrentMusic != null) {
                                                m_FadeOutTimer -= RealTime.deltaTime;
                                                // Volume falls by the share of time left that this
                                                // frame uses; volume 0.6 with 0.4 s left and a 0.1 s
                                                // frame becomes 0.45.
                                                if (m_FadeOutTimer <= RealTime.deltaTime) {
                                                                m_CurrentMusic.volume = 0;
                                                } else {
                                                                m_CurrentMusic.volume = m_CurrentMusic.volume - (m_CurrentMusic.volume * (RealTime.deltaTime / m_FadeOutTimer));

                                                                if (m_CurrentMusic.volume < 0) {
                                                                                m_CurrentMusic.volume = 0;
                                                                }
                                                }
                                }
                }
}
