// Stand-in for the Unity engine, written from the scripts' calls: vector and rotation maths, Mathf
// and Random. Rotations are handed on to System.Numerics.
using System;
using System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => MathF.Sqrt(Dot(this, this));

        public void Normalize()
        {
            float length = magnitude;
            this = length > 1e-5f ? this / length : zero;
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");

        internal System.Numerics.Vector3 Numerics => new System.Numerics.Vector3(x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis.Normalize();
            return From(System.Numerics.Quaternion.CreateFromAxisAngle(axis.Numerics, angle * Mathf.Deg2Rad));
        }

        /// <summary>
        /// The rotation whose forward (+Z) is the given direction and whose up lies toward upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            forward.Normalize();
            Vector3 right = Vector3.Cross(upwards, forward);
            right.Normalize();
            Vector3 up = Vector3.Cross(forward, right);
            return From(System.Numerics.Quaternion.CreateFromRotationMatrix(new Matrix4x4(
                right.x, right.y, right.z, 0f, up.x, up.y, up.z, 0f, forward.x, forward.y, forward.z, 0f, 0f, 0f, 0f, 1f)));
        }

        public static Quaternion Inverse(Quaternion rotation) => From(System.Numerics.Quaternion.Inverse(rotation.Numerics));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numerics * b.Numerics);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            System.Numerics.Vector3 turned = System.Numerics.Vector3.Transform(point.Numerics, rotation.Numerics);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }

        System.Numerics.Quaternion Numerics => new System.Numerics.Quaternion(x, y, z, w);
        static Quaternion From(System.Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random sRandom = new System.Random();

        /// <summary>
        /// An integer from min up to but not including max.
        /// </summary>
        public static int Range(int min, int max) => sRandom.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 point = new Vector3(Next(), Next(), Next());
                    if (point.magnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }

        static float Next() => (float)(sRandom.NextDouble() * 2.0 - 1.0);
    }
}
