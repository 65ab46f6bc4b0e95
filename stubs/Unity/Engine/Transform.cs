// Stands in for UnityEngine.Transform and RectTransform: the hierarchy, sibling order and local/world values (no layout).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public bool hasChanged { get; set; } = true;

        internal virtual void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            for (Transform t = p; t != null; t = t.parentTr)
                if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this); else Engine.roots.Remove(go);
            parentTr = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(go);
            if (worldPositionStays)
            {
                rotation = rot;
                position = pos;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go, was);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            return parentTr != null ? parentTr.children.IndexOf(this) : Engine.roots.IndexOf(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTr != null) Move(parentTr.children, this, index); else Move(Engine.roots, go, index);
        }

        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Mathf.Clamp(index, 0, list.Count), item);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual Vector3 GetLocalPosition() { return localPos; }
        internal virtual void SetLocalPosition(Vector3 v) { localPos = v; }

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentTr != null ? parentTr.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTr != null ? parentTr.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTr != null ? parentTr.rotation * localRot : localRot; }
            set { localRotation = parentTr != null ? Quaternion.Inverse(parentTr.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>
        /// The ancestors' local scales are multiplied component by component and their rotations
        /// ignored, while Unity's lossy scale also accounts for rotated parents.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentTr != null ? Vector3.Scale(parentTr.lossyScale, localScl) : localScl; }
        }


        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f), pivotV = new Vector2(0.5f, 0.5f);
        Vector2 anchoredPos, size = new Vector2(100, 100);

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform r)
            {
                anchorMinV = r.anchorMinV; anchorMaxV = r.anchorMaxV; pivotV = r.pivotV;
                anchoredPos = r.anchoredPos; size = r.size;
            }
        }

        void Changed() { hasChanged = true; }

        public Vector2 anchorMin { get { return anchorMinV; } set { anchorMinV = value; Changed(); } }
        public Vector2 anchorMax { get { return anchorMaxV; } set { anchorMaxV = value; Changed(); } }
        public Vector2 pivot { get { return pivotV; } set { pivotV = value; Changed(); } }
        public Vector2 sizeDelta { get { return size; } set { size = value; Changed(); } }
        public Vector2 anchoredPosition { get { return anchoredPos; } set { anchoredPos = value; Changed(); } }

        // The pivot's place in the parent, relative to the parent's pivot (where anchoredPosition is measured from).
        Vector2 AnchorReference()
        {
            if (!(parentTr is RectTransform p)) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 anchor = anchorMinV + Vector2.Scale(anchorMaxV - anchorMinV, pivotV);
            return new Vector2(pr.x + pr.width * anchor.x, pr.y + pr.height * anchor.y);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 v = AnchorReference() + anchoredPos;
            return new Vector3(v.x, v.y, localPos.z);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            anchoredPos = (Vector2)v - AnchorReference();
            localPos.z = v.z;
        }

        public Rect rect
        {
            get
            {
                Vector2 s = size;
                if (parentTr is RectTransform p)
                {
                    Vector2 ps = p.rect.size;
                    s += new Vector2(ps.x * (anchorMaxV.x - anchorMinV.x), ps.y * (anchorMaxV.y - anchorMinV.y));
                }
                return new Rect(-pivotV.x * s.x, -pivotV.y * s.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPos - Vector2.Scale(size, pivotV); }
            set
            {
                Vector2 offset = value - offsetMin;
                size -= offset;
                anchoredPos += Vector2.Scale(offset, Vector2.one - pivotV);
                Changed();
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPos + Vector2.Scale(size, Vector2.one - pivotV); }
            set
            {
                Vector2 offset = value - offsetMax;
                size += offset;
                anchoredPos += Vector2.Scale(offset, pivotV);
                Changed();
            }
        }

        /// <summary>
        /// A null array or one with fewer than four elements throws here, whereas Unity logs an
        /// error and returns; GetWorldCorners inherits this through its call.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}
