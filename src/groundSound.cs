/*
 * Maps each soundname to an audio clip from the Inspector list, so a clip can be fetched by enum.
 */
using System.Collections.Generic;
using UnityEngine;

public class groundSound : MonoBehaviour {
    [SerializeField]
    private soundLink[] sounds;
    private Dictionary<soundname, AudioClip> soundsDictionary;

    public enum soundname {
        GRASS,JUMP_GRASS
    }

    [System.Serializable]
    public struct soundLink {
        public soundname type;
        public AudioClip clip;
    }

    void Start() {
        soundsDictionary = new Dictionary<soundname, AudioClip>();

        for (int i = 0; i < sounds.Length; i++) {
            // If a type is listed twice, the first clip wins.
            if (!soundsDictionary.ContainsKey(sounds[i].type)) {
                soundsDictionary.Add(sounds[i].type, sounds[i].clip);
            }
        }
    }

    public AudioClip GetCurrentClip(soundname name) {
        // Throws KeyNotFoundException for a type with no clip assigned.
        return soundsDictionary[name];
    }
}
