// Stand-in for UnityEngine's Transform and RectTransform (Unity engine, not rebuilt): the hierarchy, local and world
// position, rotation and scale; a RectTransform keeps its anchored position and size against its parent's rect.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        internal void TakeOver(Transform old)
        {
            parentValue = old.parentValue;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentValue = this;
            localRot = old.localRot;
            localScaleValue = old.localScaleValue;
            localPosition = old.localPosition;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
        }

        public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.PointToWorld(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.PointToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
            set { localRot = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        internal Vector3 LossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.LossyScale, localScaleValue);

        internal Vector3 PointToWorld(Vector3 p)
        {
            Vector3 v = localPosition + localRot * Vector3.Scale(localScaleValue, p);
            return parentValue == null ? v : parentValue.PointToWorld(v);
        }

        internal Vector3 PointToLocal(Vector3 world)
        {
            Vector3 v = (parentValue == null ? world : parentValue.PointToLocal(world)) - localPosition;
            v = Quaternion.Inverse(localRot) * v;
            return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue) return;
            Vector3 pos = position, scale = LossyScale;
            Quaternion rot = rotation;
            GameObject oldRoot = gameObject.Root;
            if (parentValue != null) parentValue.children.Remove(this);
            else Host.RemoveRoot(gameObject);
            parentValue = parent;
            if (parent != null) parent.children.Add(this);
            else
            {
                gameObject.home = oldRoot.home;
                if (oldRoot.home == GameObject.Home.Scene || oldRoot.home == GameObject.Home.Persistent) Host.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.LossyScale;
                localScaleValue = new Vector3(ps.x == 0 ? localScaleValue.x : scale.x / ps.x, ps.y == 0 ? localScaleValue.y : scale.y / ps.y,
                    ps.z == 0 ? localScaleValue.z : scale.z / ps.z);
                position = pos;
            }
            Host.UpdateTree(gameObject);
        }

        public void SetAsFirstSibling() { MoveSibling(true); }
        public void SetAsLastSibling() { MoveSibling(false); }

        void MoveSibling(bool first)
        {
            if (parentValue == null) { Host.MoveRoot(gameObject, first); return; }
            parentValue.children.Remove(this);
            if (first) parentValue.children.Insert(0, this); else parentValue.children.Add(this);
        }

        /// <summary>
        /// Children that get reparented during a foreach are still all visited here, because the
        /// loop runs over a copy of the list taken at the start. Unity's Transform enumerator
        /// differs: it reads the live child list by index on each step.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 pivot = new Vector2(0.5f, 0.5f);
        Vector2 anchored, size;

        public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        // Width and height: sizeDelta plus the part of the parent's rect between the anchors.
        void Size(out float w, out float h)
        {
            w = size.x; h = size.y;
            if (parentValue is RectTransform p)
            {
                p.Size(out float pw, out float ph);
                w += pw * (anchorMax.x - anchorMin.x);
                h += ph * (anchorMax.y - anchorMin.y);
            }
        }

        // The point of the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            if (!(parentValue is RectTransform p)) return new Vector2(0, 0);
            p.Size(out float pw, out float ph);
            float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
            return new Vector2(-p.pivot.x * pw + pw * ax, -p.pivot.y * ph + ph * ay);
        }

        public override Vector3 localPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector3(r.x + anchored.x, r.y + anchored.y, localPos.z); }
            set { Vector2 r = AnchorReference(); anchored = new Vector2(value.x - r.x, value.y - r.y); localPos = value; }
        }

        public Rect rect
        {
            get { Size(out float w, out float h); return new Rect(-pivot.x * w, -pivot.y * h, w, h); }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchored.x - size.x * pivot.x, anchored.y - size.y * pivot.y); }
            set
            {
                Vector2 o = value - offsetMin;
                size = size - o;
                anchored = anchored + new Vector2(o.x * (1 - pivot.x), o.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(anchored.x + size.x * (1 - pivot.x), anchored.y + size.y * (1 - pivot.y)); }
            set
            {
                Vector2 o = value - offsetMax;
                size = size + o;
                anchored = anchored + new Vector2(o.x * pivot.x, o.y * pivot.y);
            }
        }
    }
}
