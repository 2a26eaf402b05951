// Stand-in for the XNA Framework's math types (Microsoft's XNA runs on Windows/DirectX only).
// Only the members the game calls; they do the real arithmetic.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        public void Normalize()
        {
            float length = Length();
            X /= length;
            Y /= length;
        }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }
        public static Vector2 Subtract(Vector2 a, Vector2 b) { return a - b; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.X * f, v.Y * f); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 && (Vector2)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 operator *(Vector4 v, float f) { return new Vector4(v.X * f, v.Y * f, v.Z * f, v.W * f); }
    }

    public struct Point
    {
        public int X, Y;

        public Point(int x, int y) { X = x; Y = y; }

        public static Point Zero { get { return new Point(); } }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        // Components run from 0 to 1 and are clamped to it.
        public Color(Vector4 v) : this(ToByte(v.X), ToByte(v.Y), ToByte(v.Z), ToByte(v.W)) { }

        static byte ToByte(float f) { return (byte)Math.Round(MathHelper.Clamp(f, 0, 1) * 255); }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Color && (Color)obj == this; }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128, 255); } }
        public static Color DarkOrange { get { return new Color(255, 140, 0, 255); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0, 255); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50, 255); } }
        public static Color Gold { get { return new Color(255, 215, 0, 255); } }
        public static Color LightSkyBlue { get { return new Color(135, 206, 250, 255); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139, 255); } }
    }

    public static class MathHelper
    {
        public static float ToDegrees(float radians) { return (float)(radians * 180.0 / Math.PI); }
        public static float ToRadians(float degrees) { return (float)(degrees * Math.PI / 180.0); }
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public bool Intersects(BoundingSphere other)
        {
            float dx = Center.X - other.Center.X, dy = Center.Y - other.Center.Y, dz = Center.Z - other.Center.Z;
            float reach = Radius + other.Radius;
            return dx * dx + dy * dy + dz * dz <= reach * reach;
        }
    }
}
