/*
 * Plays named sound clips for one interactive system from a serialized list of key, clip and
 * volume entries. Init, called by the owning system, fetches the required listener and source and
 * starts the optional music. Playing by key takes the first entry whose key matches and uses that
 * entry's volume. On Awake every entry is set to silent for two seconds and then given back its
 * stored volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Systems
{
    [RequireComponent(typeof(AudioListener)), RequireComponent(typeof(AudioSource))]
    public class IAudioSystem : MonoBehaviour
    {
        AudioListener audioListener;
        AudioSource audioSource;
        public AudioSource music;
        public List<IAudioClip> library;

        /// <summary>
        /// PlayOneShot depends on audioSource, which is only assigned here.
        /// </summary>
        public void Init(InteractiveSystem iSystem)
        {
            audioListener = GetComponent<AudioListener>();
            audioSource = GetComponent<AudioSource>();
            library = library ?? new List<IAudioClip>();
            if (music)
                music.Play();
        }

        public AudioClip GetAudioClip(string key)
        {
            var clip = GetIAudioClip(key);
            if (clip != null)
                return clip.clip;
            return null;
        }
        
        public IAudioClip GetIAudioClip(string key)
        {
            // Linear search in which the first matching key wins; null when no entry matches.
            foreach(var c in library)
            {
                if (c.key == key)
                    return c;
            }
            return null;
        }
        
        public void PlayOneShot(string key)
        {
            var clip = GetIAudioClip(key);
            if (clip != null)
                PlayOneShot(clip.clip, clip.volume);
        }

        /// <summary>
        /// Null clips are ignored, so an unknown key passed through the keyed overload plays
        /// nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volume = 1)
        {
            if (clip == null)
                return;

            audioSource.PlayOneShot(clip, volume);
        }

        void Awake()
        {
            if (library != null)
                StartCoroutine(DisableSoundFor(2f));
        }

        IEnumerator DisableSoundFor(float sec)
        {
            // Original volumes are keyed by entry object, and only the first sight of each entry
            // is recorded; an entry listed twice is already zero on its second pass, so skipping
            // it keeps the true value.
            var volumes = new Dictionary<IAudioClip, float>();
            foreach (var c in library)
            {
                if (c != null && !volumes.ContainsKey(c))
                    volumes.Add(c, c.volume);
                c.volume = 0;
            }
            yield return new WaitForSeconds(sec);
            foreach (var c in library)
            {
                float volume;
                // Entries missing from the dictionary get back full volume 1.
                c.volume = c != null && volumes.TryGetValue(c, out volume) ? volume : 1;
            }
        }
    }

    /// <summary>
    /// One library entry; the inspector limits volume to the range 0 to 1.
    /// </summary>
    [System.Serializable]
    public class IAudioClip
    {
        public string key;
        public AudioClip clip;
        [Range(0, 1)]
        public float volume = 1;
    }
}
