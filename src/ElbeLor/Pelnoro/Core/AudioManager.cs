/*
 * Plays the game's sounds through a lazily made singleton that is a plain class, not a component.
 * Load must run before any play call, since it makes the kept AudioManager object and both
 * sources; before that both source fields are null. Each play loads the clip from Resources under
 * Sounds and replaces the source's current clip, so a new effect cuts off the one still playing.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    public class AudioManager
    {
        private static AudioManager instance = null;

        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AudioManager();
                }
                return instance;
            }
        }

        AudioSource musicSource;
        AudioSource effectSource;

        /// <summary>
        /// Makes the "AudioManager" object, kept across scene loads, with one source for the
        /// looping music and one for effects.
        /// </summary>
        public void Load()
        {
            GameObject go = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(go);
            musicSource = go.AddComponent<AudioSource>();
            musicSource.loop = true;
            effectSource = go.AddComponent<AudioSource>();
            Debug.Log("audio loaded");
        }

        public void PlayAudioEffect(string name)
        {
            Play(effectSource, name);
        }

        public void PlayAudioMusic(string name)
        {
            Play(musicSource, name);
        }

        void Play(AudioSource source, string name)
        {
            source.clip = Resources.Load<AudioClip>("Sounds/" + name);
            source.Play();
        }
    }
}
