/*
 * Plays short clips through the AudioSource on the same object. Awake stores the component in inst
 * and caches that source.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class Sounds : MonoBehaviour
    {
        public static Sounds inst;

        AudioSource _audioSource;

        private void Awake()
        {
            inst = this;
            _audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Plays the clip Resources/Sounds/group/name once.
        /// </summary>
        public void PlayOneShotSound(string group, string name)
        {
            _audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + group + "/" + name));
        }
    }
}
