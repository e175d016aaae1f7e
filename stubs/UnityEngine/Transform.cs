// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy, sibling order and
// positions (world position = parent's position + localPosition; rotation and scale do not carry over).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;

        internal Transform() { }

        public Transform parent
        {
            get { return parentRaw; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            for (Transform a = p; a != null; a = a.parentRaw)
                if (a == this) { Debug.LogWarning("Cannot make " + name + " a child of itself or of its children."); return; }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (!was && now) Engine.Activate(go);
            else if (was && !now) Engine.Deactivate(go);
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentRaw != null) parentRaw.children.Remove(this);
            parentRaw = p;
            if (p != null) p.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (gameObject.isPlaceholder)
                while (children.Count <= index)
                    Placeholders.MakeChild(this, name + " (" + children.Count + ")");
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            return children[index];
        }

        internal Transform GetChildRaw(int index) { return children[index]; }

        // Finds a child by name or by path "a/b" (inactive children too). On placeholders a missing child is made.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (c.name == part) { next = c; break; }
                if (next == null && cur.gameObject.isPlaceholder) next = Placeholders.MakeChild(cur, part);
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            if (parentRaw == null) return;
            List<Transform> list = parentRaw.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 position
        {
            get { return parentRaw == null ? localPos : parentRaw.position + localPos; }
            set { localPos = parentRaw == null ? value : value - parentRaw.position; }
        }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles { get; set; }
    }

    // Every GameObject's transform is a RectTransform; anchoredPosition is the local x and y.
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
