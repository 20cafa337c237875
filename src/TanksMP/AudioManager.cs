/*
 * Awake stores the single instance that the static calls use. PlayMusic switches the looping music
 * source among musicClips. Play2D plays one-shot clips through an effect source that Awake
 * creates. Play3D makes a temporary positioned object for each sound, and PlaySoundEffect maps
 * SoundEffect values to clips.
 */
using UnityEngine;

namespace TanksMP
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        public AudioSource musicSource;
        public AudioClip[] musicClips;
        public AudioClip[] buttonSounds = new AudioClip[1];
        public AudioClip buyCompleteSound;

        AudioSource effectSource;

        void Awake()
        {
            instance = this;
            effectSource = gameObject.AddComponent<AudioSource>();
        }

        public static AudioManager GetInstance()
        {
            return instance;
        }

        //음악 토글이 꺼져 있으면(musicSource 비활성) 멈추기만 한다.
        public static void PlayMusic(int index)
        {
            AudioSource source = instance.musicSource;
            if (!source.enabled)
            {
                source.Stop();
                return;
            }
            // Asking for the clip already playing does nothing, so the track is not restarted.
            if (source.isPlaying && source.clip == instance.musicClips[index])
                return;

            source.clip = instance.musicClips[index];
            source.Play();
        }

        public static void Play2D(AudioClip clip)
        {
            // Quietly ignored with no clip or before any Awake has set instance.
            if (clip == null || instance == null)
                return;

            instance.effectSource.PlayOneShot(clip);
        }

        //위치에 임시 오브젝트를 만들어 delay 후 재생하고, 끝나면 지운다.
        public static void Play3D(AudioClip clip, Vector3 position, float delay = 0f)
        {
            if (clip == null)
                return;

            GameObject go = new GameObject("Audio3D_" + clip.name);
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.PlayDelayed(delay);
            // Removed after delay plus clip length: a 2 s clip with a 0.5 s delay goes at 2.5 s.
            Destroy(go, delay + clip.length);
        }

        public void PlaySoundEffect(SoundEffect effect)
        {
            switch (effect)
            {
                case SoundEffect.buttonSound1:
                    // Only the first button sound is ever played here.
                    Play2D(buttonSounds[0]);
                    break;
                case SoundEffect.buyComplete:
                    Play2D(buyCompleteSound);
                    break;
            }
        }
    }
}
