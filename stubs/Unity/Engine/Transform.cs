// Stand-in for the Unity engine (UnityEngine): the Transform tree. Positions are kept as plain
// values (no matrices): world position is the parent's world position plus the local one.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            // Sets the local rotation directly and ignores the parent, whereas Unity's setter
            // takes a world rotation.
            set => localRotation = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.RemoveAll(c => ReferenceEquals(c, this));
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
            EngineLoop.Send(_parent, "OnTransformChildrenChanged");
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            bool wasTemplate = gameObject.IsTemplate;
            var world = position;
            var old = _parent;
            SetParentSilently(parent);
            if (worldPositionStays) position = world;
            if (old != null) EngineLoop.Send(old, "OnTransformChildrenChanged");
            if (parent != null) EngineLoop.Send(parent, "OnTransformChildrenChanged");
            EngineLoop.ParentChanged(gameObject, wasActive, wasTemplate);
        }

        internal void SetParentSilently(Transform parent)
        {
            _parent?._children.RemoveAll(c => ReferenceEquals(c, this));
            _parent = parent;
            parent?._children.Add(this);
        }

        internal void CopyPlacement(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
            if (this is RectTransform a && other is RectTransform b)
            {
                a.sizeDelta = b.sizeDelta;
                a.pivot = b.pivot;
                a.anchoredPosition = b.anchoredPosition;
                a.anchorMin = b.anchorMin;
                a.anchorMax = b.anchorMax;
            }
        }

        public void DetachChildren()
        {
            foreach (var child in new List<Transform>(_children)) child.SetParent(null);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Plain stored values here, not tied to sizeDelta or anchoredPosition the way Unity
        /// derives its offsets.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Built from sizeDelta alone, whereas Unity's rect also grows with stretched anchors,
        /// where sizeDelta is not the full size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// Writes sizeDelta directly, which matches Unity only while both anchors on that axis
        /// coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);

        public enum Axis { Horizontal, Vertical }
    }
}
