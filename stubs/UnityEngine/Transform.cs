// Stand-in for the Unity engine's Transform and RectTransform (not the real engine): hierarchy, local/world placement, anchored UI rectangles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = new Quaternion(0, 0, 0, 1);
        internal Vector3 localScl = new Vector3(1, 1, 1);

        protected Transform() { }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This enumerates a copy of the child list, so children reparented inside a foreach are
        /// still all visited in this stub, while Unity's enumerator indexes the live list.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }

        public int GetSiblingIndex() => parentT == null ? EngineHost.gameObjects.Where(g => g.transform.parentT == null).ToList().IndexOf(gameObject) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, while Unity's SetSiblingIndex
            // reorders root objects within the scene.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            // No check here rejects a p that is this transform or one of its descendants, while
            // Unity refuses such a parent and logs an error.
            if (p == parentT) return;
            var nodes = SelfAndDescendants().ToList();
            var wasActive = nodes.Select(t => t.gameObject.activeInHierarchy).ToList();
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = parentT == null ? new Vector3(1, 1, 1) : parentT.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (p != null) foreach (var t in nodes) t.gameObject.dontDestroy = p.gameObject.dontDestroy;
            for (int i = 0; i < nodes.Count; i++)
            {
                bool now = nodes[i].gameObject.activeInHierarchy;
                if (now == wasActive[i]) continue;
                foreach (var c in nodes[i].gameObject.components.ToList())
                {
                    if (c is Behaviour b) { if (now) EngineHost.Activate(b); else EngineHost.Deactivate(b); }
                    if (!now && c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (var t in nodes) t.SendMessageToBehaviours("OnTransformParentChanged");
            if (this is RectTransform rt) rt.NotifyDimensions(true);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        internal void SendMessageToBehaviours(string message)
        {
            foreach (var b in gameObject.components.OfType<Behaviour>().ToList())
                if (b.enableCalled && !b.destroyed) EngineHost.Call(b, message);
        }

        internal virtual Vector3 LocalPos { get => localPos; set => localPos = value; }

        internal virtual void CopyLocalTo(Transform t)
        {
            t.localPos = localPos; t.localRot = localRot; t.localScl = localScl;
        }

        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set { localScl = value; } }

        public Vector3 position
        {
            get => parentT == null ? LocalPos : parentT.TransformPoint(LocalPos);
            set => LocalPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : QMul(parentT.rotation, localRot);
            set => localRot = parentT == null ? value : QMul(QInv(parentT.rotation), value);
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentT == null) return localScl;
                var p = parentT.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        public Vector3 forward => QRot(rotation, new Vector3(0, 0, 1));
        public Vector3 right => QRot(rotation, new Vector3(1, 0, 0));
        public Vector3 up => QRot(rotation, new Vector3(0, 1, 0));

        Vector3 ToParent(Vector3 p)
        {
            var s = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            var r = QRot(localRot, s);
            var lp = LocalPos;
            return new Vector3(r.x + lp.x, r.y + lp.y, r.z + lp.z);
        }

        Vector3 FromParent(Vector3 p)
        {
            var lp = LocalPos;
            var r = QRot(QInv(localRot), new Vector3(p.x - lp.x, p.y - lp.y, p.z - lp.z));
            return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = ToParent(p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p) => FromParent(parentT == null ? p : parentT.InverseTransformPoint(p));
        public Vector3 TransformDirection(Vector3 d) => QRot(rotation, d);
        public Vector3 InverseTransformDirection(Vector3 d) => QRot(QInv(rotation), d);

        public Matrix4x4 localToWorldMatrix => ToMatrix(WorldMatrix());
        public Matrix4x4 worldToLocalMatrix => ToMatrix(Invert(WorldMatrix()));

        float[] WorldMatrix()
        {
            var local = Trs(LocalPos, localRot, localScl);
            return parentT == null ? local : Mul(parentT.WorldMatrix(), local);
        }

        // Quaternion and 4x4 matrix arithmetic (row-major float[16]) kept here so the hierarchy needs only the fields of the value types.
        internal static Quaternion QMul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        internal static Quaternion QInv(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        internal static Vector3 QRot(Quaternion q, Vector3 v)
        {
            if (q.x == 0 && q.y == 0 && q.z == 0 && (q.w == 1 || q.w == 0)) return v;
            float x = q.x * 2, y = q.y * 2, z = q.z * 2;
            float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
            float wx = q.w * x, wy = q.w * y, wz = q.w * z;
            return new Vector3(
                (1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
        }

        static float[] Trs(Vector3 t, Quaternion r, Vector3 s)
        {
            var cx = QRot(r, new Vector3(s.x, 0, 0));
            var cy = QRot(r, new Vector3(0, s.y, 0));
            var cz = QRot(r, new Vector3(0, 0, s.z));
            return new[] { cx.x, cy.x, cz.x, t.x, cx.y, cy.y, cz.y, t.y, cx.z, cy.z, cz.z, t.z, 0, 0, 0, 1f };
        }

        static float[] Mul(float[] a, float[] b)
        {
            var m = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) m[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
            return m;
        }

        static float[] Invert(float[] m)
        {
            // Affine inverse: invert the 3x3 part, then the translation.
            float a = m[0], b = m[1], c = m[2], d = m[4], e = m[5], f = m[6], g = m[8], h = m[9], i = m[10];
            float A = e * i - f * h, B = -(d * i - f * g), C = d * h - e * g;
            float det = a * A + b * B + c * C;
            if (det == 0) return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            float s = 1 / det;
            var r = new float[16];
            r[0] = A * s; r[1] = -(b * i - c * h) * s; r[2] = (b * f - c * e) * s;
            r[4] = B * s; r[5] = (a * i - c * g) * s; r[6] = -(a * f - c * d) * s;
            r[8] = C * s; r[9] = -(a * h - b * g) * s; r[10] = (a * e - b * d) * s;
            for (int row = 0; row < 3; row++)
                r[row * 4 + 3] = -(r[row * 4] * m[3] + r[row * 4 + 1] * m[7] + r[row * 4 + 2] * m[11]);
            r[15] = 1;
            return r;
        }

        static Matrix4x4 ToMatrix(float[] v)
        {
            var m = new Matrix4x4();
            m.m00 = v[0]; m.m01 = v[1]; m.m02 = v[2]; m.m03 = v[3];
            m.m10 = v[4]; m.m11 = v[5]; m.m12 = v[6]; m.m13 = v[7];
            m.m20 = v[8]; m.m21 = v[9]; m.m22 = v[10]; m.m23 = v[11];
            m.m30 = v[12]; m.m31 = v[13]; m.m32 = v[14]; m.m33 = v[15];
            return m;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100), m_AnchoredPosition;
        float m_Z;
        bool notifying;

        public Vector2 anchorMin { get => m_AnchorMin; set => Change(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Change(() => m_AnchorMax = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Change(() => m_SizeDelta = value); }
        public Vector2 pivot { get => m_Pivot; set => Change(() => m_Pivot = value); }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                var max = offsetMax;
                Change(() =>
                {
                    m_SizeDelta = new Vector2(max.x - value.x, max.y - value.y);
                    m_AnchoredPosition = new Vector2(value.x + m_SizeDelta.x * m_Pivot.x, value.y + m_SizeDelta.y * m_Pivot.y);
                });
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1 - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1 - m_Pivot.y));
            set
            {
                var min = offsetMin;
                Change(() =>
                {
                    m_SizeDelta = new Vector2(value.x - min.x, value.y - min.y);
                    m_AnchoredPosition = new Vector2(min.x + m_SizeDelta.x * m_Pivot.x, min.y + m_SizeDelta.y * m_Pivot.y);
                });
            }
        }

        // The parent's rectangle in the parent's local space: a RectTransform parent's rect, a plain parent's point.
        (float x, float y, float w, float h) ParentRect()
        {
            if (parentT is RectTransform p) { var r = p.rect; return (r.x, r.y, r.width, r.height); }
            return (0, 0, 0, 0);
        }

        bool IsRoot => parentT == null;

        Vector2 Size()
        {
            // Any root RectTransform takes the screen size in this stub, whatever its sizeDelta;
            // in Unity a root's rect follows sizeDelta unless a Canvas drives it.
            if (IsRoot) return new Vector2(Screen.width, Screen.height);
            var p = ParentRect();
            return new Vector2(p.w * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, p.h * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        public Rect rect
        {
            get
            {
                var s = Size();
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        Vector2 AnchorReference()
        {
            if (IsRoot) return new Vector2(m_Pivot.x * Screen.width, m_Pivot.y * Screen.height);
            var p = ParentRect();
            return new Vector2(p.x + p.w * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                p.y + p.h * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        internal override Vector3 LocalPos
        {
            get
            {
                var a = AnchorReference();
                return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_Z);
            }
            set
            {
                var a = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
                m_Z = value.z;
            }
        }

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            if (t is RectTransform r)
            {
                r.m_AnchorMin = m_AnchorMin; r.m_AnchorMax = m_AnchorMax; r.m_Pivot = m_Pivot;
                r.m_SizeDelta = m_SizeDelta; r.m_AnchoredPosition = m_AnchoredPosition; r.m_Z = m_Z;
            }
        }

        // Takes the place of a plain Transform (AddComponent<RectTransform>).
        internal void TakeOver(Transform old)
        {
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            foreach (var c in old.children) { children.Add(c); c.parentT = this; }
            old.children.Clear();
            localRot = old.localRot;
            localScl = old.localScl;
            LocalPos = old.localPos;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            // A corners array shorter than four throws an index exception in this stub, while
            // Unity logs an error and returns.
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var p = ParentRect();
            if (axis == Axis.Horizontal) Change(() => m_SizeDelta = new Vector2(size - p.w * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y));
            else Change(() => m_SizeDelta = new Vector2(m_SizeDelta.x, size - p.h * (m_AnchorMax.y - m_AnchorMin.y)));
        }

        void Change(Action set)
        {
            var before = Size();
            set();
            var after = Size();
            if (before.x != after.x || before.y != after.y) NotifyDimensions(false);
        }

        // OnRectTransformDimensionsChange on this object and on children whose size follows it.
        internal void NotifyDimensions(bool childrenOnlyIfStretched)
        {
            if (notifying) return;
            notifying = true;
            try
            {
                SendMessageToBehaviours("OnRectTransformDimensionsChange");
                foreach (var c in children.ToList())
                    if (c is RectTransform rc && (rc.m_AnchorMin.x != rc.m_AnchorMax.x || rc.m_AnchorMin.y != rc.m_AnchorMax.y))
                        rc.NotifyDimensions(true);
            }
            finally { notifying = false; }
        }
    }
}

namespace UnityEngine
{
    [System.Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 1 << 1, AnchoredPositionY = 1 << 2, AnchoredPosition = AnchoredPositionX | AnchoredPositionY,
        AnchorMinX = 1 << 8, AnchorMinY = 1 << 9, AnchorMaxX = 1 << 10, AnchorMaxY = 1 << 11,
        Anchors = AnchorMinX | AnchorMinY | AnchorMaxX | AnchorMaxY,
        SizeDeltaX = 1 << 12, SizeDeltaY = 1 << 13, SizeDelta = SizeDeltaX | SizeDeltaY,
    }

    // Records which RectTransform values a component drives (the editor greys them out); nothing to do here.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }
}
