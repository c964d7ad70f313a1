/*
 * Holds one immutable sound setting (a name or file plus volume, pitch, pan and offset) and moves
 * it between parsed level dictionaries, the editor's encoded text and the mutable SoundData.
 * Decode reads a nested dictionary and upgrades values for older level versions, read from
 * RDLevelData.current. MigrateLegacySound first rewrites flat legacy keys into the nested shape
 * that Decode reads. Encode writes the values back out, leaving out defaults. Changes are made by
 * the With* and Validated methods, which return new copies.
 */
using RDLevelEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
    public readonly struct SoundDataStruct
    {
        /// <summary>
        /// Either a built-in sound name that LocalizedName can parse as a SoundEffect, or a file
        /// name that FindClip may resolve to an external clip.
        /// </summary>
        public readonly string filename;
        /// <summary>
        /// Volume and pitch are integer percentages where 100 is unchanged, pan runs from -100 to
        /// 100 (see Validated), and offset is in milliseconds.
        /// </summary>
        public readonly int volume;
        public readonly int pitch;
        public readonly int pan;
        public readonly int offset;

        /// <summary>
        /// These key strings are shared by Decode, Encode, MigrateLegacySound and ToSoundData, so
        /// changing one changes the stored format for all of them.
        /// </summary>
        const string filenameKey = "filename";
        const string volumeKey = "volume";
        const string panKey = "pan";
        const string pitchKey = "pitch";
        const string offsetKey = "offset";

        /// <summary>
        /// The defaults fill in keys that are missing on decode and are left out again on encode,
        /// so changing one alters how existing data without that key is read.
        /// </summary>
        private const int defaultVolume = 100;
        private const int defaultOffset = 0;
        private const int defaultPitch = 100;
        private const int defaultPan = 0;

        /// <summary>
        /// For example, volume 150 gives 1.5f, and offset 250 gives 0.25 seconds.
        /// </summary>
        public float volumePercentage => volume * 0.01f;
        public float pitchPercentage => pitch * 0.01f;
        public float panPercentage => pan * 0.01f;
        public float offsetInSeconds => offset * 0.001f;

        public SoundDataStruct(string filename,
                               int volume = defaultVolume,
                               int pitch = defaultPitch,
                               int pan = defaultPan,
                               int offset = defaultOffset)
        {
            this.filename = filename;
            this.volume = volume;
            this.pitch = pitch;
            this.pan = pan;
            this.offset = offset;
        }

        public static SoundDataStruct Decode(IReadOnlyDictionary<string, object> dict, bool itsASong)
        {
            // Only filename is required; the cast throws if the key is missing or its value is not
            // a string. Convert.ToInt32 also accepts boxed doubles or longs from the parser,
            // rounding fractions to the nearest integer.
            string filename = (string)dict[filenameKey];
            int offset = dict.TryGetValue(offsetKey, out var offsetObj) ? Convert.ToInt32(offsetObj) : defaultOffset;
            int volume = dict.TryGetValue(volumeKey, out var volumeObj) ? Convert.ToInt32(volumeObj) : defaultVolume;
            int pitch = dict.TryGetValue(pitchKey, out var pitchObj) ? Convert.ToInt32(pitchObj) : defaultPitch;
            int pan = dict.TryGetValue(panKey, out var panObj) ? Convert.ToInt32(panObj) : defaultPan;

            // This reads the version of the level currently loaded, so RDLevelData.current must
            // already hold that level's settings before any sound is decoded.
            if (RDLevelData.current.settings.version <= 9)
            {
                // Only audio files that are not songs are rescaled; built-in names keep their
                // volume. For example, a stored 40 becomes FloorToInt(40 / 0.4f) = 100.
                if (RDUtils.HasAudioFileExtension(filename) && !itsASong)
                {
                    volume = Mathf.FloorToInt(volume / 0.4f);
                }
            }

            // For levels of version 42 or lower, these two built-in names are remapped to their
            // "Old" variants. The two checks are independent, but a name can match at most one.
            if (RDLevelData.current.settings.version <= 42)
            {
                if (filename == "Stick")
                {
                    filename = "StickOld";
                    Debug.Log("Pre v43 level, adjusted Stick beatsound to legacy version!");
                }

                if (filename == "ClosedHat")
                {
                    filename = "ClosedHatOld";
                    Debug.Log("Pre v43 level, adjusted ClosedHat beatsound to legacy version!");
                }
            }

            return new SoundDataStruct(filename, volume, pitch, pan, offset);
        }

        /// <summary>
        /// This function converts the old sound format of the indicated action to the new one
        /// </summary>
        /// <param name="dict = the contents of the action"></param>
        /// <param name="oldKeyPrefix = the prefix of the "sound", "startLoopSound", "loopSound", "endLoopSound" keys"></param>
        public static void MigrateLegacySound(Dictionary<string, object> dict, string newKey, string oldKeyPrefix = "")
        {
            // With no prefix, the unprefixed keys are used with "sound" as the alternate filename
            // key. A prefix such as "vfx" gives "vfxFilename", "vfxSound", "vfxOffset" and so on.
            string oldFilenameKey = filenameKey,
                   oldOffsetKey = offsetKey,
                   oldVolumeKey = volumeKey,
                   oldPitchKey = pitchKey,
                   oldPanKey = panKey,
                   oldSoundKey = "sound";

            if (oldKeyPrefix != "")
            {
                oldFilenameKey = oldKeyPrefix + "Filename";
                oldSoundKey = oldKeyPrefix + "Sound";
                oldOffsetKey = oldKeyPrefix + "Offset";
                oldVolumeKey = oldKeyPrefix + "Volume";
                oldPitchKey = oldKeyPrefix + "Pitch";
                oldPanKey = oldKeyPrefix + "Pan";
            }

            // This makes sure it fetches the proper key from the dict, because the soundFilename key can be called "sound" in the case of "vfxFilename", "vfxSound"
            if (!dict.ContainsKey(oldFilenameKey) && dict.ContainsKey(oldSoundKey) && dict[oldSoundKey] is string)
            {
                // The "...Sound" key is only used when it holds a string, so a non-string value
                // under that key is never cast as a filename.
                oldFilenameKey = oldSoundKey;
            }

            // If no filename key is found, dict is left untouched. The old keys are never removed,
            // so they stay alongside newKey.
            if (dict.ContainsKey(oldFilenameKey))
            {
                // Only the optional values that are present are copied, so Decode later fills any
                // missing ones with the defaults.
                Dictionary<string, object> newSoundDict = new Dictionary<string, object>();
                newSoundDict[filenameKey] = (string)dict[oldFilenameKey];
                if (dict.TryGetValue(oldOffsetKey, out object value1))
                {
                    newSoundDict[offsetKey] = Convert.ToInt32(value1);
                }
                if (dict.TryGetValue(oldVolumeKey, out object value2))
                {
                    newSoundDict[volumeKey] = Convert.ToInt32(value2);
                }
                if (dict.TryGetValue(oldPitchKey, out object value3))
                {
                    newSoundDict[pitchKey] = Convert.ToInt32(value3);
                }
                if (dict.TryGetValue(oldPanKey, out object value4))
                {
                    newSoundDict[panKey] = Convert.ToInt32(value4);
                }

                // Any existing value under newKey is overwritten.
                dict[newKey] = newSoundDict;
            }
        }

        public string Encode(string key, bool isLastValue = false)
        {
            // The filename is always written first, so the trim below always has a separator to
            // remove. With volume 80 and everything else at its default, only filename and volume
            // are written.
            string encodedValue = "{";
            encodedValue += RDEditorUtils.EncodeString(filenameKey, filename, false);

            // Elide values that match the defaults
            if (volume != defaultVolume) encodedValue += RDEditorUtils.EncodeInt(volumeKey, volume, false);
            if (pitch != defaultPitch) encodedValue += RDEditorUtils.EncodeInt(pitchKey, pitch, false);
            if (pan != defaultPan) encodedValue += RDEditorUtils.EncodeInt(panKey, pan, false);
            if (offset != defaultOffset) encodedValue += RDEditorUtils.EncodeInt(offsetKey, offset, false);

            // Remove trailing comma that was added by Encode above
            encodedValue = encodedValue.Substring(0, encodedValue.Length - 2);
            encodedValue += "}";
            // isLastValue is passed through to control the separator written after this key and
            // value pair.
            return RDEditorUtils.EncodeKeyValue(key, encodedValue, isLastValue);
        }

        /// <summary>
        /// minPitch and maxPitch are both set to the fixed pitch, so the SoundData built here has
        /// no pitch range.
        /// </summary>
        public SoundData ToSoundData(bool isASong = false)
        {
            return new SoundData(isASong: isASong,
                                 filename: filename,
                                 filenameKey: filenameKey,
                                 volumeKey: volumeKey,
                                 pitchKey: pitchKey,
                                 panKey: panKey,
                                 offsetKey: offsetKey,
                                 keyGroupSubtype: "groupSubtype", // these don't matter for our purposes -- the editor keeps them hidden
                                 keyUsed: "used"
                                 )
            {
                volume = this.volume,
                pitch = this.pitch,
                pan = this.pan,
                offset = this.offset,

                minPitch = this.pitch,
                maxPitch = this.pitch,
            };
        }

        /// <summary>
        /// Only the five stored values are copied, so the pitch range and song flag of the
        /// SoundData are dropped.
        /// </summary>
        public static SoundDataStruct FromSoundData(SoundData soundData)
        {
            return new SoundDataStruct(soundData.filename,
                                       soundData.volume,
                                       soundData.pitch,
                                       soundData.pan,
                                       soundData.offset);
        }

        /// <summary>
        /// Volume and pitch are clamped to 0..300 and pan to -100..100, while offset is left as it
        /// is. For example, volume 350 becomes 300 and pan -150 becomes -100.
        /// </summary>
        public SoundDataStruct Validated()
        {
            return new SoundDataStruct(filename,
                                       Mathf.Clamp(volume, 0, 300),
                                       Mathf.Clamp(pitch, 0, 300),
                                       Mathf.Clamp(pan, -100, 100),
                                       offset);
        }

        /// <summary>
        /// Returns a copy with only the volume replaced; the original struct is unchanged.
        /// </summary>
        public SoundDataStruct WithNewVolume(int newVolume)
        {
            return new SoundDataStruct(filename,
                                       newVolume,
                                       pitch,
                                       pan,
                                       offset);
        }

        public SoundDataStruct WithNewOffset(int newOffset)
        {
            return new SoundDataStruct(filename,
                                       volume,
                                       pitch,
                                       pan,
                                       newOffset);
        }

        public SoundDataStruct WithNewFilename(string newFilename)
        {
            return new SoundDataStruct(newFilename,
                                       volume,
                                       pitch,
                                       pan,
                                       offset);
        }

        public bool IsExternalClip(bool itsASong = false)
        {
            // This is true only when FindClip reports that an external clip was loaded; built-in
            // sounds and every other result give false.
            return RDEditorUtils.FindClip(filename,
                                          itsASong,
                                          justCheckingIfExists:  false,
                                          pathAndFilenameForWarningLogger: "") == RDAudioLoadType.SuccessExternalClipLoaded;
        }

        public string LocalizedName(bool itsASong = false)
        {
            // Songs always show their raw filename. A sound-effect filename that parses as a
            // SoundEffect shows that value's localized name instead.
            if (!itsASong && Enum.TryParse(filename, out SoundEffect soundEffect))
            {
                return RDString.GetEnumValue(soundEffect);
            }
            return filename;
        }

        public string GetTooltip()
        {
            // These literals match the pitch and pan defaults. When both are at their defaults,
            // the tooltip is just the volume, for example "80%"; otherwise it has a labeled volume
            // line plus a line for each value that is not at its default.
            if (pitch == 100 && pan == 0)
            {
                return volume.ToString() + "%";
            }

            string tooltip = string.Format("{0} {1}%", RDString.Get("editor.volume"), volume);
            if (pitch != 100)
            {
                tooltip += string.Format("\n{0} {1}%", RDString.Get("editor.pitch"), pitch);
            }
            if (pan != 0)
            {
                tooltip += string.Format("\n{0} {1}%", RDString.Get("editor.pan"), pan);
            }
            return tooltip;
        }
    }
}
