// Stand-in for the Unity engine's Transform: local position, Euler rotation and scale under a
// parent, composed as Unity composes them (rotation z, then x, then y).
using System;
using System.Collections;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 euler;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        /// <summary>Each angle reads back in 0-360.</summary>
        public Vector3 localEulerAngles
        {
            get => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
            set => euler = value;
        }

        public Vector3 position
        {
            get => U(World.Translation);
            set
            {
                N.Matrix4x4.Invert(parent == null ? N.Matrix4x4.Identity : parent.World, out var toLocal);
                localPosition = U(N.Vector3.Transform(V(value), toLocal));
            }
        }

        public Vector3 forward => U(N.Vector3.Transform(N.Vector3.UnitZ, WorldRotation));

        public Vector3 lossyScale => parent == null ? localScale : U(V(localScale) * V(parent.lossyScale));

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Walks by index as Unity does, so detaching children while walking skips some.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < childCount; i++) yield return GetChild(i);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            // Only the world position is kept, and local rotation and scale stay as they were,
            // whereas Unity's SetParent also keeps world rotation and scale.
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(V(axis)), angle * Mathf.Deg2Rad);
            position = U(V(point) + N.Vector3.Transform(V(position) - V(point), turn));
            var parentRotation = parent == null ? N.Quaternion.Identity : parent.WorldRotation;
            var local = N.Quaternion.Inverse(parentRotation) * turn * WorldRotation;
            N.Vector3 f = N.Vector3.Transform(N.Vector3.UnitZ, local), r = N.Vector3.Transform(N.Vector3.UnitX, local),
                u = N.Vector3.Transform(N.Vector3.UnitY, local);
            euler = new Vector3(MathF.Asin(Math.Clamp(-f.Y, -1, 1)), MathF.Atan2(f.X, f.Z), MathF.Atan2(r.Y, u.Y)) * (1 / Mathf.Deg2Rad);
        }

        N.Quaternion LocalRotation =>
            N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad);
        N.Quaternion WorldRotation => parent == null ? LocalRotation : parent.WorldRotation * LocalRotation;
        N.Matrix4x4 World
        {
            get
            {
                var local = N.Matrix4x4.CreateScale(V(localScale)) * N.Matrix4x4.CreateFromQuaternion(LocalRotation)
                    * N.Matrix4x4.CreateTranslation(V(localPosition));
                return parent == null ? local : local * parent.World;
            }
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
        static N.Vector3 V(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        static Vector3 U(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }
}
