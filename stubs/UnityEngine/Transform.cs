// Stand-in for Unity's Transform (UnityEngine), in 2D: a position, a turn about z and a scale,
// each relative to the parent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public sealed class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal float angle;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        float worldAngle => angle + (parent == null ? 0 : parent.worldAngle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => new Quaternion { z = worldAngle };
            set => angle = value.z - (parent == null ? 0 : parent.worldAngle);
        }

        public Vector3 localEulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
        public Vector3 up => Turn(Vector3.up, worldAngle);
        public Vector3 right => Turn(Vector3.right, worldAngle);

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position and turn, as Unity's SetParent does.</summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var turn = worldAngle;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            angle = turn - (newParent == null ? 0 : newParent.worldAngle);
            Engine.Refresh(gameObject);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : Turn(translation, worldAngle);

        public void Rotate(float xAngle, float yAngle, float zAngle) => angle += zAngle;
        /// <summary>
        /// The Space argument is ignored, and only the z part of the axis counts, scaled by its
        /// length. Unity turns about the whole normalized axis, in world or local space as asked.
        /// </summary>
        public void Rotate(Vector3 axis, float degrees, Space relativeTo) => angle += axis.z * degrees;

        Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z), angle);
            return parent == null ? q : parent.TransformPoint(q);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Turn((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition, -angle);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    /// <summary>A turn about z only, in degrees.</summary>
    public struct Quaternion
    {
        internal float z;
        public static Quaternion identity => new Quaternion();

        /// <summary>
        /// Only upwards sets the turn and forward is ignored, whereas Unity's LookRotation also
        /// aims the z axis along forward.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) =>
            new Quaternion { z = (float)(Math.Atan2(-upwards.x, upwards.y) * 180 / Math.PI) };
    }
}
