// Stand-in for UnityEngine: Resources loading AudioClips from .wav and Sprites from .png under Engine.ResourcesRoot (headless).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Engine.ResourcesRoot, path + Extension(typeof(T)));
            return File.Exists(file) ? (T)Get(file) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Engine.ResourcesRoot, path);
            if (!Directory.Exists(dir)) return new T[0];
            var files = Directory.GetFiles(dir, "*" + Extension(typeof(T)));
            Array.Sort(files, StringComparer.Ordinal);
            return files.Select(f => (T)Get(f)).ToArray();
        }

        static string Extension(Type type) =>
            type == typeof(AudioClip) ? ".wav" : type == typeof(Sprite) ? ".png"
            : throw new NotSupportedException("Resources stand-in loads only AudioClip (.wav) and Sprite (.png), not " + type.Name);

        // One object per file, as Unity returns the same asset for repeated loads.
        static Object Get(string file)
        {
            if (!loaded.TryGetValue(file, out var obj)) {
                string name = Path.GetFileNameWithoutExtension(file);
                // The clip carries only its name and the format read from the header, no sample
                // data, and the sprite carries only its name.
                loaded[file] = obj = file.EndsWith(".wav") ? ReadWav(name, file) : Sprite.Create(name);
            }
            return obj;
        }

        // The clip's format and length come from the RIFF header's fmt and data chunks.
        static AudioClip ReadWav(string name, string file)
        {
            using var r = new BinaryReader(File.OpenRead(file));
            r.ReadBytes(12);
            int channels = 1, frequency = 44100, bits = 16, samples = 0;
            while (r.BaseStream.Position + 8 <= r.BaseStream.Length) {
                string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                int size = r.ReadInt32();
                long next = r.BaseStream.Position + size + (size & 1);
                if (id == "fmt ") {
                    r.ReadInt16();
                    channels = r.ReadInt16();
                    frequency = r.ReadInt32();
                    r.ReadBytes(6);
                    bits = r.ReadInt16();
                } else if (id == "data") {
                    samples = size / Math.Max(1, channels * bits / 8);
                }
                r.BaseStream.Position = next;
            }
            return AudioClip.Create(name, samples, channels, frequency, false);
        }
    }
}
