// Stand-in for the Unity engine's assets, audio, animation, cursor, paths and JsonUtility: no engine here.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] m_arPixels;

        public Texture2D(int _iWidth, int _iHeight)
        {
            this.width = _iWidth;
            this.height = _iHeight;
            this.m_arPixels = new Color[_iWidth * _iHeight];
        }

        /// <summary>
        /// No bounds handling: an x past the width reads the next row, unlike Unity, which clamps
        /// or repeats coordinates by wrap mode.
        /// </summary>
        public Color GetPixel(int _iX, int _iY) => this.m_arPixels[_iY * this.width + _iX];
        public void SetPixel(int _iX, int _iY, Color _color) => this.m_arPixels[_iY * this.width + _iX] = _color;
    }

    /// <summary>A blank placeholder: the art is missing here.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device: the clip is named in one log line.</summary>
        public void PlayOneShot(AudioClip _clip, float _fVolumeScale = 1f)
        {
            Console.WriteLine($"[audio] {_clip?.name} ({_fVolumeScale:0.##})");
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            this.isPlaying = true;
            return true;
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get => this.m_Alpha; set => this.m_Alpha = value; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>The folder in the environment variable PERSISTENT_DATA_PATH, else one in the temp folder.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "CharacterCreation");
    }

    /// <summary>Public and [SerializeField] fields, no properties, as the engine's JsonUtility writes them.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_options = Options(false), s_optionsPretty = Options(true);

        public static string ToJson(object _obj, bool _bPrettyPrint = false) => JsonSerializer.Serialize(_obj, _obj.GetType(), _bPrettyPrint ? s_optionsPretty : s_options);

        public static T FromJson<T>(string _strJson) => JsonSerializer.Deserialize<T>(_strJson, s_options);

        private static JsonSerializerOptions Options(bool _bIndented)
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(OnlyFields);
            return new JsonSerializerOptions { WriteIndented = _bIndented, TypeInfoResolver = resolver };
        }

        private static void OnlyFields(JsonTypeInfo _info)
        {
            if (_info.Kind != JsonTypeInfoKind.Object)
                return;

            _info.Properties.Clear();
            foreach (FieldInfo field in _info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Unlike Unity's serializer, readonly and [NonSerialized] public fields are kept
                // here. Private [SerializeField] fields of base classes are missed, since
                // GetFields omits them.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    continue;

                JsonPropertyInfo property = _info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                _info.Properties.Add(property);
            }
        }
    }
}
