// Stand-in for the Unity engine's value types, Mathf and Random: no engine here.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _fX, float _fY) { this.x = _fX; this.y = _fY; }
    }

    [Serializable]
    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int _iX, int _iY) { this.x = _iX; this.y = _iY; }

        public static Vector2Int zero => new Vector2Int(0, 0);
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _fX, float _fY, float _fZ) { this.x = _fX; this.y = _fY; this.z = _fZ; }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
    }

    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float _fR, float _fG, float _fB, float _fA = 1f) { this.r = _fR; this.g = _fG; this.b = _fB; this.a = _fA; }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color clear => new Color(0, 0, 0, 0);

        /// <summary>
        /// Here equality compares the four components exactly, whereas Unity's Color equality
        /// allows a tiny difference.
        /// </summary>
        public static bool operator ==(Color _a, Color _b) => _a.Equals(_b);
        public static bool operator !=(Color _a, Color _b) => !_a.Equals(_b);
        public bool Equals(Color _other) => this.r == _other.r && this.g == _other.g && this.b == _other.b && this.a == _other.a;
        public override bool Equals(object _other) => _other is Color color && this.Equals(color);
        public override int GetHashCode() => HashCode.Combine(this.r, this.g, this.b, this.a);

        public override string ToString() => $"RGBA({this.r:0.###}, {this.g:0.###}, {this.b:0.###}, {this.a:0.###})";
    }

    public static class Mathf
    {
        public static int CeilToInt(float _f) => (int)Math.Ceiling(_f);
        public static int Max(int _a, int _b) => Math.Max(_a, _b);
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, whereas Unity's Random.value can.
        /// </summary>
        public static float value => (float)s_random.NextDouble();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int _iMin, int _iMax) => s_random.Next(_iMin, _iMax);
    }
}
