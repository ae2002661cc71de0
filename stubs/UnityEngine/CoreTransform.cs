// Stand-in for the Unity engine's Transform and RectTransform (no Unity here): ordered children, relative Find, local/world position, scale, Euler rotation, anchors.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Positions map through the parent chain: TransformPoint scales, rotates by the Euler matrix,
    /// adds the local position and recurses into the parent. InverseTransformPoint undoes these
    /// steps in reverse, and a zero scale axis gives 0. RectTransform derives its local x and y
    /// from anchors, pivot and the parent's size. Unlike Unity, lossyScale and TransformDirection
    /// are internal here, and rotation has no setter.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);

        /// <summary>
        /// On a root this does nothing, while Unity reorders root objects in the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentTransform is not null ? parentTransform.children : null;
            if (list is null) return;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        internal virtual Vector3 GetLocalPosition() => localPos;
        internal virtual void SetLocalPosition(Vector3 value) => localPos = value;

        /// <summary>
        /// The angles are stored and returned exactly as set, so -90 reads back as -90, where Unity
        /// reads back 270.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get => localEuler;
            set => localEuler = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Quaternion localRotation
        {
            get => EulerToQuaternion(localEuler);
            set => localEuler = QuaternionToEuler(value);
        }

        public Quaternion rotation
        {
            get
            {
                Quaternion q = EulerToQuaternion(localEuler);
                for (Transform p = parentTransform; p is not null; p = p.parentTransform)
                    q = Multiply(EulerToQuaternion(p.localEuler), q);
                return q;
            }
        }

        public Vector3 position
        {
            get => parentTransform is not null ? parentTransform.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentTransform is not null ? parentTransform.InverseTransformPoint(value) : value;
        }

        public Vector3 forward => TransformDirection(new Vector3(0f, 0f, 1f));

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                for (Transform p = parentTransform; p is not null; p = p.parentTransform)
                    s = new Vector3(s.x * p.localScaleValue.x, s.y * p.localScaleValue.y, s.z * p.localScaleValue.z);
                return s;
            }
        }

        public void Translate(Vector3 translation)
        {
            Vector3 d = TransformDirection(translation);
            Vector3 p = position;
            position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 s = localScaleValue;
            Vector3 r = Rotate(localEuler, new Vector3(position.x * s.x, position.y * s.y, position.z * s.z), false);
            Vector3 lp = localPosition;
            Vector3 inParent = new Vector3(lp.x + r.x, lp.y + r.y, lp.z + r.z);
            return parentTransform is not null ? parentTransform.TransformPoint(inParent) : inParent;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = parentTransform is not null ? parentTransform.InverseTransformPoint(position) : position;
            Vector3 lp = localPosition;
            Vector3 r = Rotate(localEuler, new Vector3(inParent.x - lp.x, inParent.y - lp.y, inParent.z - lp.z), true);
            Vector3 s = localScaleValue;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        internal Vector3 TransformDirection(Vector3 direction)
        {
            Vector3 r = Rotate(localEuler, direction, false);
            return parentTransform is not null ? parentTransform.TransformDirection(r) : r;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            Vector3 inParent = parentTransform is not null ? parentTransform.InverseTransformDirection(direction) : direction;
            return Rotate(localEuler, inParent, true);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // Unity's Euler order: z, then x, then y (R = Ry * Rx * Rz); inverse uses the transpose.
        static Vector3 Rotate(Vector3 euler, Vector3 v, bool inverse)
        {
            if (euler.x == 0f && euler.y == 0f && euler.z == 0f) return v;
            float[,] m = Matrix(euler);
            float x, y, z;
            if (!inverse)
            {
                x = m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z;
                y = m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z;
                z = m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z;
            }
            else
            {
                x = m[0, 0] * v.x + m[1, 0] * v.y + m[2, 0] * v.z;
                y = m[0, 1] * v.x + m[1, 1] * v.y + m[2, 1] * v.z;
                z = m[0, 2] * v.x + m[1, 2] * v.y + m[2, 2] * v.z;
            }
            return new Vector3(x, y, z);
        }

        static float[,] Matrix(Vector3 euler)
        {
            double rad = Math.PI / 180.0;
            double sx = Math.Sin(euler.x * rad), cx = Math.Cos(euler.x * rad);
            double sy = Math.Sin(euler.y * rad), cy = Math.Cos(euler.y * rad);
            double sz = Math.Sin(euler.z * rad), cz = Math.Cos(euler.z * rad);
            return new float[,]
            {
                { (float)(cy * cz + sy * sx * sz), (float)(-cy * sz + sy * sx * cz), (float)(sy * cx) },
                { (float)(cx * sz), (float)(cx * cz), (float)(-sx) },
                { (float)(-sy * cz + cy * sx * sz), (float)(sy * sz + cy * sx * cz), (float)(cy * cx) },
            };
        }

        static Quaternion EulerToQuaternion(Vector3 euler)
        {
            double h = Math.PI / 360.0;
            Quaternion qx = new Quaternion((float)Math.Sin(euler.x * h), 0f, 0f, (float)Math.Cos(euler.x * h));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(euler.y * h), 0f, (float)Math.Cos(euler.y * h));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(euler.z * h), (float)Math.Cos(euler.z * h));
            return Multiply(Multiply(qy, qx), qz);
        }

        static Quaternion Multiply(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        static Vector3 QuaternionToEuler(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
            double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
            double m12 = 2 * (y * z - w * x), m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
            double deg = 180.0 / Math.PI;
            double ex = Math.Asin(Math.Clamp(-m12, -1.0, 1.0));
            double ey, ez;
            if (Math.Abs(m12) < 0.9999999)
            {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else
            {
                ey = Math.Atan2(-m20, m00);
                ez = 0;
            }
            return new Vector3((float)Wrap(ex * deg), (float)Wrap(ey * deg), (float)Wrap(ez * deg));
        }

        static double Wrap(double angle) => angle < 0 ? angle + 360.0 : angle;
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and pivot are internal fields here; Unity exposes them as public properties, but
        /// scripts cannot set them in this stub.
        /// </summary>
        internal Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 pivot = new Vector2(0.5f, 0.5f);
        Vector2 anchored;
        Vector2 size;

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => anchored;
            set => anchored = value;
        }

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public Vector2 offsetMin
        {
            get => new Vector2(anchored.x - size.x * pivot.x, anchored.y - size.y * pivot.y);
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x, dy = value.y - old.y;
                size = new Vector2(size.x - dx, size.y - dy);
                anchored = new Vector2(anchored.x + dx * (1f - pivot.x), anchored.y + dy * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchored.x + size.x * (1f - pivot.x), anchored.y + size.y * (1f - pivot.y));
            set
            {
                Vector2 old = offsetMax;
                float dx = value.x - old.x, dy = value.y - old.y;
                size = new Vector2(size.x + dx, size.y + dy);
                anchored = new Vector2(anchored.x + dx * pivot.x, anchored.y + dy * pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                float w = Width, h = Height;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        RectTransform ParentRect => parentTransform as RectTransform;

        internal float Width => ParentRect is RectTransform p ? p.Width * (anchorMax.x - anchorMin.x) + size.x : size.x;

        internal float Height => ParentRect is RectTransform p ? p.Height * (anchorMax.y - anchorMin.y) + size.y : size.y;

        // The point in the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorReference
        {
            get
            {
                RectTransform p = ParentRect;
                if (p is null) return new Vector2(0f, 0f);
                float pw = p.Width, ph = p.Height;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
                float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(-p.pivot.x * pw + pw * ax, -p.pivot.y * ph + ph * ay);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference;
            return new Vector3(r.x + anchored.x, r.y + anchored.y, localPos.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference;
            anchored = new Vector2(value.x - r.x, value.y - r.y);
            localPos = new Vector3(0f, 0f, value.z);
        }
    }
}
