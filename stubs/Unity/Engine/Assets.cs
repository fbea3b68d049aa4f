// Stand-in for the Unity engine (UnityEngine): assets (TextAsset, Sprite, Texture2D, AudioClip),
// Resources loading from src/Resources, audio, Canvas and the serialization attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Nothing is decoded or drawn here.</summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored and only the texture and rect are kept, unlike Unity's
        /// Sprite.Create, which stores the pivot on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        /// <summary>
        /// Play does nothing in this stub, while Unity's AudioSource.Play starts playing the clip.
        /// </summary>
        public void Play() { }
    }

    public class AudioListener : Behaviour { }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Loads what the code asks for from the folder of resources (src/Resources by default).</summary>
    public static class Resources
    {
        private static string _root;

        /// <summary>The folder of resources: the nearest src/Resources above the working or program folder.</summary>
        private static string Root => _root ??= FindRoot();

        private static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file != null ? FromFile(file, type) : SceneLayout.LoadResource(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }

        private static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = null;
            if (ext == ".png" || ext == ".jpg")
            {
                // The texture stays 1 by 1 and the sprite rect is fixed at 1 by 1, because
                // LoadImage here decodes nothing, while Unity's LoadImage resizes the texture to
                // the image's size.
                var tex = new Texture2D(1, 1) { name = name };
                tex.LoadImage(File.ReadAllBytes(file));
                if (type.IsAssignableFrom(typeof(Sprite))) asset = Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero);
                else if (type.IsAssignableFrom(typeof(Texture2D))) asset = tex;
            }
            else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3")
            {
                // The length is read as a WAV header for every one of these extensions, so .ogg
                // and .mp3 files get a length from bytes that are not a WAV header, unlike Unity's
                // clip length from the decoded audio.
                if (type.IsAssignableFrom(typeof(AudioClip))) asset = new AudioClip { length = WavLength(file) };
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            if (asset != null) asset.name = name;
            return asset;
        }

        private static float WavLength(string file)
        {
            var bytes = File.ReadAllBytes(file);
            if (bytes.Length < 44) return 0f;
            int byteRate = BitConverter.ToInt32(bytes, 28);
            return byteRate > 0 ? (bytes.Length - 44) / (float)byteRate : 0f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] Types;

        public RequireComponent(Type requiredComponent) => Types = new[] { requiredComponent };
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }
}
