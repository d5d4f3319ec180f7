/*
 * Plays audio clips by name. HQSound loads each clip once from Resources/Sounds and passes it to
 * SoundManager. SoundManager adds a fresh AudioSource to its own object for every play and keeps
 * it under a new id in either the music table or the sound table. A clip that does not loop is
 * stopped and dropped from its table after its length; looping ones stay until stopped. Mute is
 * kept per table and applied both to existing sources and to later ones, and the manager object is
 * created on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrameToUtil
{
    /// <summary>
    /// Plays music and sound effects by clip name; the clips are loaded from Resources/Sounds.
    /// </summary>
    public static class HQSound
    {
        private const string SOUND_PATH = "Sounds/";

        private static Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

        public static AudioClip PreloadAudioClip(string name)
        {
            // A cached clip that Unity has since unloaded compares as false, so it is loaded
            // again. A name with no clip caches null and is looked up again on every call.
            if (!mClips.TryGetValue(name, out AudioClip clip) || !clip)
            {
                clip = Resources.Load<AudioClip>(SOUND_PATH + name);
                mClips[name] = clip;
            }
            return clip;
        }

        public static int PlaySound(string name, bool loop = false, float volume = 1f, bool ignoreDup = false)
        {
            return SoundManager.Play(PreloadAudioClip(name), false, loop, volume, ignoreDup);
        }

        public static int PlayMusic(string name, float volume = 1f, bool loop = true)
        {
            return SoundManager.Play(PreloadAudioClip(name), true, loop, volume, false);
        }

        public static void setMusicMute(bool mute)
        {
            SoundManager.SetMute(true, mute);
        }

        public static void setSoundMute(bool mute)
        {
            SoundManager.SetMute(false, mute);
        }
    }

    /// <summary>
    /// Owns the audio sources: one per playing track or effect, each under an id.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager sInstance;

        private Dictionary<int, SoundAudio> mMusic = new Dictionary<int, SoundAudio>();
        private Dictionary<int, SoundAudio> mSounds = new Dictionary<int, SoundAudio>();
        private bool mMusicMute;
        private bool mSoundMute;
        private int mNextId;

        private static SoundManager Instance
        {
            get
            {
                if (!sInstance)
                {
                    sInstance = new GameObject("SoundManager").AddComponent<SoundManager>();
                }
                return sInstance;
            }
        }

        public static int Play(AudioClip clip, bool isMusic, bool loop, float volume, bool ignoreDup)
        {
            SoundManager manager = Instance;
            Dictionary<int, SoundAudio> audios = isMusic ? manager.mMusic : manager.mSounds;
            // With ignoreDup, a clip that is already playing in the same table is not started
            // again; the id of the playing one is returned instead.
            if (ignoreDup)
            {
                foreach (SoundAudio playing in audios.Values)
                {
                    if (playing.Source.clip == clip && playing.Source.isPlaying)
                    {
                        return playing.Id;
                    }
                }
            }
            AudioSource source = manager.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.volume = volume;
            source.mute = isMusic ? manager.mMusicMute : manager.mSoundMute;
            source.Play();
            // Ids start at 1 and are shared by music and sounds, so an id is unique across both
            // tables.
            SoundAudio audio = new SoundAudio(++manager.mNextId, source, manager);
            audios[audio.Id] = audio;
            // The wait runs on scaled time, so for example a 2.5 s effect is removed 2.5 game
            // seconds later. A null clip gets no timer and its entry stays in the table.
            if (!loop && clip)
            {
                manager.StartCoroutine(manager.StopAfter(audios, audio, clip.length));
            }
            return audio.Id;
        }

        private IEnumerator StopAfter(Dictionary<int, SoundAudio> audios, SoundAudio audio, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            audio.Stop();
            // Removes by id from the table it was given; if StopAllMusic has already cleared that
            // table, Remove does nothing.
            audios.Remove(audio.Id);
        }

        public static void SetMute(bool isMusic, bool mute)
        {
            SoundManager manager = Instance;
            if (isMusic)
            {
                manager.mMusicMute = mute;
            }
            else
            {
                manager.mSoundMute = mute;
            }
            foreach (SoundAudio audio in (isMusic ? manager.mMusic : manager.mSounds).Values)
            {
                audio.Source.mute = mute;
            }
        }

        /// <summary>
        /// Stops and destroys every music source, then empties the table; the music mute flag is
        /// left unchanged.
        /// </summary>
        public static void StopAllMusic()
        {
            foreach (SoundAudio audio in Instance.mMusic.Values)
            {
                audio.Stop();
            }
            Instance.mMusic.Clear();
        }

        /// <summary>
        /// The playing music of that id, or null.
        /// </summary>
        public static SoundAudio GetMusicAudio(int id)
        {
            Instance.mMusic.TryGetValue(id, out SoundAudio audio);
            return audio;
        }
    }

    public class SoundAudio
    {
        public int Id { get; private set; }
        public AudioSource Source { get; private set; }
        private MonoBehaviour mOwner;

        public SoundAudio(int id, AudioSource source, MonoBehaviour owner)
        {
            Id = id;
            Source = source;
            mOwner = owner;
        }

        /// <summary>
        /// Moves the volume to the value over the given seconds.
        /// </summary>
        public void SetVolume(float volume, float seconds)
        {
            mOwner.StartCoroutine(FadeVolume(volume, seconds));
        }

        /// <summary>
        /// Interpolates linearly each frame from the volume at the start. For example, from 1 to 0
        /// over 0.5 s, the volume at t 0.25 is 1 + (0 − 1) × 0.25 / 0.5 = 0.5. The final line sets
        /// the exact target, and with seconds 0 or less the loop is skipped so the volume jumps at
        /// once.
        /// </summary>
        private IEnumerator FadeVolume(float volume, float seconds)
        {
            float from = Source.volume;
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                Source.volume = from + (volume - from) * t / seconds;
                yield return null;
            }
            Source.volume = volume;
        }

        public void Stop()
        {
            Source.Stop();
            // Destroys only the AudioSource component and leaves the manager's object in place.
            Object.Destroy(Source);
        }
    }
}
