// Stand-in for Unity: Transform, the hierarchy in child order. Positions are kept plain: a child's
// world position is its parent's plus its local position (rotation and scale don't carry down).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }


        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            var world = position;
            var worldRotation = rotation;
            if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(this);
            _parent = newParent;
            if (_parent != null) _parent.children.Add(this); else Engine.roots.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRotation; }
            if (gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
        }

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => _parent == null ? Engine.roots.IndexOf(this) : _parent.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var list = _parent == null ? Engine.roots : _parent.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Transform Find(string n)
        {
            // Only direct children are matched, by their whole name, so a path such as
            // "Panel/Button" finds nothing, unlike Unity, whose Transform.Find follows
            // slash-separated paths.
            foreach (var c in children) if (c.name == n) return c;
            return null;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
