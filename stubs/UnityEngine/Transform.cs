// Stand-in for Transform and RectTransform: a parent/child hierarchy with local position, rotation
// and scale, world pose, directions and matrices; a RectTransform's world position is its pivot in
// screen pixels, as on a screen-space canvas.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        [NonSerialized] internal Transform par;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent => par;
        public Transform root => par == null ? this : par.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
        public Vector3 localScale { get => ls; set => ls = value; }

        internal Matrix4x4 localToWorldMatrix =>
            par == null ? Matrix4x4.TRS(lp, lr, ls) : par.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
        public Matrix4x4 worldToLocalMatrix =>
            par == null ? Matrix4x4.InverseTRS(lp, lr, ls) : Matrix4x4.InverseTRS(lp, lr, ls) * par.worldToLocalMatrix;

        public Vector3 position
        {
            get => par == null ? lp : par.localToWorldMatrix.MultiplyPoint(lp);
            set => lp = par == null ? value : par.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = (par == null ? value : Quaternion.Inverse(par.rotation) * value).Normalized();
        }
        internal Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (wasActive && p != null && !p.gameObject.activeInHierarchy && go.activeSelf) Engine.Deactivating(go);
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!wasActive && go.activeInHierarchy) Engine.Activated(go);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal RectTransform BecomeRect()
        {
            var rt = new RectTransform { lp = lp, lr = lr, ls = ls, par = par, children = children, go = go };
            if (par != null) par.children[par.children.IndexOf(this)] = rt;
            foreach (Transform c in children) c.par = rt;
            go.components[go.components.IndexOf(this)] = rt;
            Engine.Replace(this, rt);
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Equals localPosition here, as if every anchor sat on the parent's pivot, unlike Unity,
        /// which measures anchoredPosition from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the result is always true, with no rotation or scale undone,
        /// unlike Unity, which projects through the camera onto the rectangle's plane and can
        /// return false.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }

        /// <summary>
        /// The pivot is taken as the centre and sizeDelta as the full size, unlike Unity, which
        /// uses the rectangle's real area from pivot, anchors and scale.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 d = screenPoint - (Vector2)rect.position;
            return Math.Abs(d.x) <= rect.sizeDelta.x / 2 && Math.Abs(d.y) <= rect.sizeDelta.y / 2;
        }
    }
}
