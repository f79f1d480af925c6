/*
 * Holds sound packs set in the Inspector, each with a type name and lists of soft and hard clips.
 * Awake indexes the packs by type. GetRandomSound picks a random clip from the requested list and
 * returns null if the type is unknown or the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    [System.Serializable]
    public class SoundPack {
        public string soundType;

        public SoundPack(string soundType) {
            this.soundType = soundType;
        }

        public List<AudioClip> softSounds = new List<AudioClip>();
        public List<AudioClip> hardSounds = new List<AudioClip>();

        public AudioClip GetSoftSound() {
            if (softSounds.Count == 0) {
                return null;
            }

            // Random.Range with ints excludes the upper bound, so the index is always a valid
            // element.
            return softSounds[Random.Range(0, softSounds.Count)];
        }

        public AudioClip GetHardSound() {
            if (hardSounds.Count == 0) {
                return null;
            }

            return hardSounds[Random.Range(0, hardSounds.Count)];
        }
    }

    public List<SoundPack> soundPacks = new List<SoundPack>();

    public Dictionary<string, SoundPack> sounds = new Dictionary<string, SoundPack>();

    void Awake() {
        foreach (SoundPack pack in soundPacks) {
            // Dictionary.Add throws if two packs share the same soundType.
            sounds.Add(pack.soundType, pack);
        }
    }

    public AudioClip GetRandomSound(string type, bool softSound) {
        if (sounds.ContainsKey(type)) {
            var chosenPack = sounds[type];

            return softSound ? chosenPack.GetSoftSound() : chosenPack.GetHardSound();
        }


        return null;
    }
}
