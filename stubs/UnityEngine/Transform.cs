// Stand-in for Unity: Transform and RectTransform (position and scale only, no rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 local;
        private Vector3 scale = new Vector3(1f, 1f, 1f);
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => local;
            set => local = value;
        }

        public Vector3 localScale
        {
            get => scale;
            set => scale = value;
        }

        public Vector3 lossyScale => parentTransform is null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);

        public Vector3 position
        {
            get => parentTransform is null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local);
            set
            {
                if (parentTransform is null) { local = value; return; }
                Vector3 s = parentTransform.lossyScale;
                Vector3 d = value - parentTransform.position;
                local = new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position and scale, as Unity does by default.
        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if (parentTransform is not null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p is not null) p.children.Add(this);
            position = worldPosition;
            Vector3 ps = p is null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
            scale = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
        }

        // A RectTransform taking the place of a plain Transform keeps its place in the hierarchy.
        internal void TakeOver(Transform old)
        {
            local = old.local;
            scale = old.scale;
            parentTransform = old.parentTransform;
            if (parentTransform is not null)
            {
                int i = parentTransform.children.IndexOf(old);
                if (i >= 0) parentTransform.children[i] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
        }

        internal void DetachFromParent()
        {
            if (parentTransform is not null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Just localPosition's x and y here; in Unity anchoredPosition is measured from the
        /// anchors' reference point, so it matches localPosition only when that point is the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
