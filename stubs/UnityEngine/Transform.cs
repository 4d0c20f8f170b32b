// Stand-in for Unity's Transform and RectTransform (engine not rebuilt here)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 m_localPosition;
        [NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => children.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent != null && parent.destroyed) parent = null;
            if (parent == m_parent) return;
            for (var p = parent; p != null; p = p.m_parent)
                if (p == this) { Debug.LogError("Cannot make a transform the parent of itself or of one of its ancestors."); return; }
            Vector3 wp = position, ls = lossyScale;
            Quaternion wr = rotation;
            bool was = m_gameObject.activeInHierarchy;
            if (m_parent != null) m_parent.children.Remove(this); else Runtime.RemoveRoot(m_gameObject);
            m_parent = parent;
            if (parent != null) parent.children.Add(this); else Runtime.AddRoot(m_gameObject);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = parent == null ? ls : Runtime.Divide(ls, parent.lossyScale);
            }
            Runtime.ActivityChanged(m_gameObject, was);
        }

        // A child the scene file would hold but the code reaches first: made blank (with those before it).
        public Transform GetChild(int index)
        {
            if (index < 0) throw new UnityException("Transform child out of bounds");
            while (children.Count <= index) Runtime.NewBlankChild(this, "Child" + children.Count);
            return children[index];
        }
        /// <summary>
        /// Unity's Find returns null when any part of the path is missing. Here a missing part
        /// under a blank object is created as a new blank child, and null comes only when the
        /// object lacking that part is not blank.
        /// </summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.m_gameObject.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!t.m_gameObject.IsBlank) return null;
                    next = Runtime.NewBlankChild(t, part);
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public int GetSiblingIndex() => m_parent != null ? m_parent.children.IndexOf(this) : Runtime.roots.IndexOf(m_gameObject);
        public void SetSiblingIndex(int index)
        {
            // Unity also reorders a root object among the scene's roots. This stub ignores the
            // call when there is no parent.
            if (m_parent == null) return;
            var list = m_parent.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Runtime.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.Self) position += rotation * translation;
            else position += translation;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// In Unity, anchoredPosition is the pivot's offset from the anchor reference point and
        /// depends on the anchors and pivot. Here it simply reads and writes the x and y of
        /// localPosition.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(m_localPosition.x, m_localPosition.y); set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        /// <summary>
        /// In Unity, offsetMin and offsetMax are derived from and change the rect's position and
        /// size. Here they are independent stored values that move nothing.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
