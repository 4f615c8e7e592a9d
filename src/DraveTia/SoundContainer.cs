/*
 * Plays short sound effects by string key from two sets of sounds: the serialized sounds array of
 * clips, and a list of object sounds that Start builds from container children which already carry
 * an AudioSource. Start must run before the object-sound methods, because objects stays null until
 * then, and it throws if any key repeats across both sets. PlaySound spawns a child GameObject per
 * playback, named after the key, so StopSound, StopAllInstances and GetPlayingSoundObject find
 * instances by walking this component's children. The To variants reuse a caller-supplied or
 * default AudioSource instead, and every play path ends in PlayAudio, which applies loop and
 * delay.
 */
namespace DraveTia {
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// tool class to play SFX (short sound)
    /// </summary>
    public class SoundContainer : MonoBehaviour {
        
        public SoundData[] sounds;                                              //list of sounds
        /// <summary>
        /// Filled in Start with one entry per container child that has an AudioSource, each created
        /// with mode Multiple and delay 0.
        /// </summary>
        private System.Collections.Generic.List<ObjectSoundData> objects;       //list of object sound
        
        public Transform[] objectSoundContainer;                                //a colection of containers of the sound objects
        /// <summary>
        /// Fallback for PlaySoundTo and PlayObjectSoundTo when no source is passed; StopObjectSound
        /// also stops it when it holds the same clip.
        /// </summary>
        public AudioSource defaultAudioSource;                                  //used when no audio source is provided

        void Start () {
            objects = new System.Collections.Generic.List<ObjectSoundData>();

            //checking for sound object
            for (int j = 0; j < objectSoundContainer.Length; j++) {
                var objectSoundContainerTransform = objectSoundContainer[j];
                for (int i = 0; i < objectSoundContainerTransform.childCount; i++) {
                    Transform child = objectSoundContainerTransform.GetChild(i);
                    AudioSource aud = child.GetComponent<AudioSource>();
                    // Compares the child's name only against keys already collected, and runs
                    // before the AudioSource check, so a later child without an AudioSource also
                    // throws if its name matches an earlier sound object.
                    if (objects.Count(a => a.key == child.gameObject.name) > 0) {
                        throw new System.InvalidOperationException("duplicated key exists, make sure the keys are unique. duplicated key(s): " + child.gameObject.name);
                    }

                    if (aud != null) {
                        ObjectSoundData obj = new ObjectSoundData() {
                            delay = 0,
                            key = child.gameObject.name,
                            mode = AudioPlayMode.Multiple,
                            target = child.gameObject
                        };

                        objects.Add(obj);
                    }
                }
            }

            //sound check
            var duplicatedKeys = sounds.Select(a => a.key).Concat(objects.Select(a=>a.key)).GroupBy(a => a).Where(a => a.Count() > 1);
            // Merges the keys of both sets and groups them; for example, a SoundData "hit" plus a
            // child named "hit" yields ["hit"]. Repeats inside the sounds array alone are caught
            // here too.
            if (duplicatedKeys.Count() > 0) {
                var keys = duplicatedKeys.Select(a => a.Key).ToArray();
                throw new System.InvalidOperationException("duplicated key exists, make sure the keys are unique. duplicated key(s): " + string.Join(", ", keys));
            }

            
        }

        /// <summary>
        /// Linear scan that returns the first entry whose key matches, or null.
        /// </summary>
        public SoundData GetSound(string key) {
            SoundData data = null;

            for (int i = 0; i < sounds.Length; i++) {
                if (sounds[i].key == key) {
                    data = sounds[i];
                    break;
                }
            }

            return data;
        }

        /// <summary>
        /// Clip length in seconds, without the configured delay; returns 0 for an unknown key or an
        /// entry with no clip.
        /// </summary>
        public float GetSoundLength(string key) {
            SoundData sound = GetSound(key);
            if (sound == null) {
                return 0;
            }

            if (sound.audio != null) {
                return sound.audio.length;
            }

            return 0;
        }

        /// <summary>
        /// A delay of -1 is a sentinel meaning use the entry's own delay; any other value,
        /// including 0, overrides it.
        /// </summary>
        public void PlaySound(string key, bool loop = false, float delay = -1) {
            SoundData data = null;
            for (int i = 0; i < sounds.Length; i++) {
                if (sounds[i].key == key) {
                    data = sounds[i];
                    break;
                }
            }

            if (data == null) {
                Debug.Log("audio with key: " + key + " not found.");
                return;
            }

            // For example, delay -1 with data.delay 0.5 gives d = 0.5, and delay 0 plays at once.
            float d = (delay != -1) ? delay : data.delay;
            bool shouldCreateNew = false;
            // Non-Multiple modes look for an existing child named after the key, whether or not it
            // is still playing. InstanceRestart stops and replays that child, and other modes
            // leave it alone and spawn nothing.
            if (data.mode != AudioPlayMode.Multiple) {
                GameObject soundObject = GetPlayingSoundObject(data.key);
                if (soundObject != null) {
                    //restart sound in existing sound object
                    if (data.mode == AudioPlayMode.InstanceRestart) {
                        AudioSource audio = soundObject.GetComponent<AudioSource>();
                        audio.Stop();
                        PlayAudio(audio, loop, d);
                    }
                } else {
                    //create new instance, sound not playing
                    shouldCreateNew = true;
                }
            } else {
                //should create new instance, play multiple sound regardless sound with same key already playing
                shouldCreateNew = true;
            }

            if (shouldCreateNew) {
                //create new sound object to play multiple sound
                GameObject go = new GameObject();
                go.name = data.key;
                go.transform.SetParent(this.transform);
                AudioControl ctr = go.AddComponent<AudioControl>();
                AudioSource audio = go.AddComponent<AudioSource>();
                // PlayAudio overwrites this loop flag with the loop argument.
                audio.loop = false;
                audio.playOnAwake = false;
                audio.clip = data.audio;
                PlayAudio(audio, loop, d);
            }
        }

        /// <summary>
        /// Plays a keyed clip on an existing AudioSource instead of spawning a child; it does
        /// nothing when neither aud nor defaultAudioSource is set.
        /// </summary>
        public void PlaySoundTo (string key, AudioSource aud = null, bool loop = false, float delay = -1) {

            //using default audio when not provided by user
            if (aud == null) {
                aud = this.defaultAudioSource;
            }

            //failed using default as well, exit
            if (aud == null) {
                return;
            }

            SoundData data = null;
            for (int i = 0; i < sounds.Length; i++) {
                if (sounds[i].key == key) {
                    data = sounds[i];
                    break;
                }
            }

            if (data == null) {
                Debug.Log("audio with key: " + key + " not found.");
                return;
            }

            float d = (delay != -1) ? delay : data.delay;
            // In InstanceIgnore mode, a different clip is swapped in and restarted, while the same
            // clip restarts only if stopped. Every other mode stops the source and replays.
            if (data.mode == AudioPlayMode.InstanceIgnore) {
                //play the sound if the current sound is different and not playing, otherwise ignore
                if (aud.clip != data.audio) {
                    aud.Stop();
                    aud.clip = data.audio;
                    PlayAudio(aud, loop, d);
                } else if (!aud.isPlaying) {
                    PlayAudio(aud, loop, d);
                }

            } else {
                //always play the sound
                if (aud.isPlaying) {
                    aud.Stop();
                }

                aud.clip = data.audio;
                PlayAudio(aud, loop, d);
            }
        }

        /// <summary>
        /// Object sounds play on the target child's own AudioSource. Start creates every entry as
        /// Multiple, so the stop-and-replay branch applies unless an entry's mode is changed.
        /// </summary>
        public void PlayObjectSound(string key, bool loop = false, float delay = -1) {
            ObjectSoundData data = null;
            for (int i = 0; i < objects.Count; i++) {
                if (objects[i].key == key) {
                    data = objects[i];
                    break;
                }
            }

            if (data == null) {
                Debug.Log("audio with key: " + key + " not found.");
                return;
            }

            float d = (delay != -1) ? delay : data.delay;
            // Start added only children that had an AudioSource at the time.
            AudioSource audio = data.target.GetComponent<AudioSource>();
            if (data.mode == AudioPlayMode.InstanceIgnore) {
                if (!audio.isPlaying) {
                    PlayAudio(audio, loop, d);
                }
            } else {
                audio.Stop();
                PlayAudio(audio, loop, d);
            }
        }

        /// <summary>
        /// Copies the object's clip onto aud rather than playing the object's own source. The
        /// lookup goes through GetObjectSound, so any LocalizedAudioLoader on the target is
        /// initialized first.
        /// </summary>
        public void PlayObjectSoundTo(string key, AudioSource aud = null, bool loop = false, float delay = -1) {

            //using default audio when not provided by user
            if (aud == null) {
                aud = this.defaultAudioSource;
            }

            //failed using default as well, exit
            if (aud == null) {
                return;
            }

            ObjectSoundData data = GetObjectSound(key);

            if (data == null) {
                Debug.Log("audio with key: " + key + " not found.");
                return;
            }

            float d = (delay != -1) ? delay : data.delay;
            
            if (data.mode == AudioPlayMode.InstanceIgnore) {
                //play the sound if the current sound is not playing, otherwise ignore
                if (!aud.isPlaying) {
                    aud.clip = data.target.GetComponent<AudioSource>().clip;
                    PlayAudio(aud, loop, d);
                }

            } else {
                //always play the sound
                aud.Stop();

                aud.clip = data.target.GetComponent<AudioSource>().clip;
                PlayAudio(aud, loop, d);
            }
        }

        /// <summary>
        /// Matches any direct child by name, not only spawned sounds. SetParent(null) detaches
        /// before Destroy, which Unity defers to the end of the frame, so childCount shrinks at
        /// once. With 3 children and a match at index 2, the count resets to 2 and scanning resumes
        /// at index 1.
        /// </summary>
        public void StopSound(string key, bool stopAllWithSameKey = true) {
            //find in playing sounds
            int childCount = this.transform.childCount;
            //reversed iteration to avoid skipping child object after any child object removed
            while (childCount-- > 0) {
                Transform tr = this.transform.GetChild(childCount);
                if (tr.name == key) {
                    GameObject go = tr.gameObject;
                    tr.SetParent(null);
                    Destroy(go);

                    //stop all playing sound with same key
                    if (stopAllWithSameKey) {
                        childCount = this.transform.childCount;
                    } else {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops only the first entry with the key and clears its loop flag. The default source is
        /// also stopped when it holds the same clip, since PlayObjectSoundTo copies object clips
        /// there.
        /// </summary>
        public void StopObjectSound(string key) { 
            foreach (ObjectSoundData data in objects) {
                if (data.key == key) {
                    AudioSource aud = data.target.GetComponent<AudioSource>();
                    if (aud != null) {
                        aud.Stop();
                        aud.loop = false;

                        if(defaultAudioSource != null && defaultAudioSource.clip == aud.clip) {
                            defaultAudioSource.Stop();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Destroys every direct child that has an AudioSource, regardless of key, using the same
        /// detach-then-destroy backward walk as StopSound.
        /// </summary>
        public void StopAllInstances() {
            //find in playing sounds
            int childCount = this.transform.childCount;
            //reversed iteration to avoid skipping child object after any child object removed
            while (childCount-- > 0) {
                Transform tr = this.transform.GetChild(childCount);
                GameObject go = tr.gameObject;
                if (go.GetComponent<AudioSource>() != null) {
                    tr.SetParent(null);
                    Destroy(go);
                }
            }
        }

        /// <summary>
        /// A LocalizedAudioLoader on the target is initialized on the first lookup that finds it
        /// uninitialized; later lookups skip it.
        /// </summary>
        public ObjectSoundData GetObjectSound(string key) {
            ObjectSoundData data = null;
            for (int i = 0; i < objects.Count; i++) {
                if (objects[i].key == key) {
                    data = objects[i];

                    //handle localized sound
                    LocalizedAudioLoader localized = data.target.GetComponent<LocalizedAudioLoader>();
                    if (localized != null && !localized.Inited) {
                        localized.Initialize();
                    }

                    break;
                }
            }

            return data;
        }

        /// <summary>
        /// Reads the target's current clip after GetObjectSound has run any pending localized
        /// initialization; returns 0 for an unknown key or a missing source or clip.
        /// </summary>
        public float GetObjectSoundLength(string key) {
            ObjectSoundData sound = GetObjectSound(key);
            if (sound == null) {
                return 0;
            }

            AudioSource aud = sound.target.GetComponent<AudioSource>();
            if (aud != null && aud.clip != null) {
                return aud.clip.length;
            }

            return 0;
        }

        /// <summary>
        /// Scans from the last child down and returns the highest-index child whose name matches,
        /// whether or not its audio is still playing.
        /// </summary>
        private GameObject GetPlayingSoundObject (string key) {
            //find in playing sounds
            int childCount = this.transform.childCount;
            while (childCount-- > 0) {
                Transform tr = this.transform.GetChild(childCount);
                if (tr.name == key) {
                    return tr.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// A delay of exactly 0 plays immediately; any other value is passed to PlayDelayed in
        /// seconds, so 0.25 starts a quarter second later.
        /// </summary>
        private void PlayAudio (AudioSource aud, bool loop, float delay) {
            aud.loop = loop;
            if (delay != 0) {
                aud.PlayDelayed(delay);
            } else {
                aud.Play();
            }
        }
    }
}
