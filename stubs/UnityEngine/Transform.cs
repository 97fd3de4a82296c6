// Stand-in for Unity's Transform and RectTransform, in 2D: rotation only about z.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        float angle;
        Vector3 scale = Vector3.one;

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 localScale { get => scale; set => scale = value; }

        public Vector3 position
        {
            get => parentT == null ? local : parentT.TransformPoint(local);
            set => local = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        float WorldAngle => parentT == null ? angle : parentT.WorldAngle + angle;
        float ParentAngle => parentT == null ? 0 : parentT.WorldAngle;
        internal Vector3 LossyScale => parentT == null ? scale : Vector3.Scale(parentT.LossyScale, scale);

        /// <summary>
        /// Write-only here, and only the z angle counts; Unity's rotation can also be read and
        /// turns in three dimensions.
        /// </summary>
        public Quaternion rotation { set => angle = value.angle - ParentAngle; }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, (WorldAngle % 360 + 360) % 360);
            set => angle = value.z - ParentAngle;
        }

        public Vector3 up
        {
            get => Rotate(WorldAngle, Vector3.up);
            set => angle = MathF.Atan2(-value.x, value.y) * Mathf.Rad2Deg - ParentAngle;
        }

        /// <summary>
        /// Only the z part turns the object; x and y are ignored, where Unity rotates about all
        /// three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += eulers.z;

        Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                p = t.local + Rotate(t.angle, Vector3.Scale(t.scale, p));
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null)
            {
                p = parentT.InverseTransformPoint(p);
            }
            p = Rotate(-angle, p - local);
            return new Vector3(Div(p.x, scale.x), Div(p.y, scale.y), Div(p.z, scale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        static Vector3 Rotate(float degrees, Vector3 v)
        {
            if (degrees == 0)
            {
                return v;
            }
            float r = degrees * Mathf.Deg2Rad, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
        }

        // Keeps the world position, rotation and scale, as Unity does.
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, parentT))
            {
                return;
            }
            Vector3 world = position, lossy = LossyScale;
            float worldAngle = WorldAngle;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = world;
            angle = worldAngle - ParentAngle;
            Vector3 ps = p == null ? Vector3.one : p.LossyScale;
            scale = new Vector3(ps.x == 0 ? scale.x : lossy.x / ps.x, ps.y == 0 ? scale.y : lossy.y / ps.y, ps.z == 0 ? scale.z : lossy.z / ps.z);
        }

        /// <summary>
        /// Matches direct children by name only; Unity's Find also accepts a path such as "a/b"
        /// through nested children.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.go.name == n);

        /// <summary>
        /// Does nothing for an object without a parent; in Unity it reorders the root objects of
        /// the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // By index, as Unity does, so children may move away while a loop runs.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        // Takes the place of the object's old transform (AddComponent<RectTransform>()).
        internal void Replace(Transform old)
        {
            GameObject owner = old.go;
            go = owner;
            owner.components[owner.components.IndexOf(old)] = this;
            owner.tr = this;
            parentT = old.parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            children.ForEach(c => c.parentT = this);
            local = old.local;
            angle = old.angle;
            scale = old.scale;
            old.destroyed = true;
        }
    }

    // Pivot at the centre.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
