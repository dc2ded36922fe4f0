/*
 * Watches this object's children each frame and, when their count changes, snapshots the old and
 * new child lists and raises OnChildrenCountChange with the new count. When children were added,
 * it first reorders all children into the order returned by Cartas_Esp.SortListBySuitAsc.
 * GetNewChildTransform reads those snapshots, so it only reports a child after LateUpdate has
 * handled the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Scripts.Alvimex
{
    public class ChildrenChange : MonoBehaviour
    {
        public UnityEvent<int> OnChildrenCountChange;
        int _currentChildCount;
        IList<Transform> _previousChildren;
        IList<Transform> _currentChildren;

        private void Awake()
        {
            _currentChildCount = transform.childCount;

            _previousChildren = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                _previousChildren.Add(transform.GetChild(i));
            }
            // Both lists start as the same instance holding the children present at Awake; until
            // the first change GetNewChildTransform sees equal counts and returns null.
            _currentChildren = _previousChildren;
        }

        void LateUpdate()
        {
            // Only the count is compared, so removing one child and adding another in the same
            // frame raises no event.
            if (_currentChildCount == transform.childCount) return;

            if (_currentChildCount < transform.childCount)
            {
                SortChildrenTransforms();
            }

            _previousChildren = new List<Transform>(_currentChildren);

            _currentChildren = new List<Transform>();

            // The list is rebuilt after sorting, so it follows the new sibling order.
            for (int i = 0; i < transform.childCount; i++)
            {
                _currentChildren.Add(transform.GetChild(i));
            }

            _currentChildCount = transform.childCount;

            OnChildrenCountChange.Invoke(_currentChildCount);
        }

        void SortChildrenTransforms()
        {
            IList<Cartas_Esp> SortedList = Cartas_Esp.SortListBySuitAsc(transform.GetComponentsInChildren<Cartas_Esp>());
            Transform[] originalTransformsSortedByCards = new Transform[SortedList.Count];
            for (int i = 0; i < transform.childCount; i++)
            {
                Cartas_Esp CurrentCardInChildArray = transform.GetChild(i).GetComponent<Cartas_Esp>();
                // Each child is stored at its card's index in the sorted list; for example, if the
                // third child's card sorts first, that child lands in slot 0 and then gets sibling
                // index 0.
                originalTransformsSortedByCards[SortedList.IndexOf(CurrentCardInChildArray)] = transform.GetChild(i);
            }

            for (int i = 0; i < originalTransformsSortedByCards.Length; i++)
            {
                originalTransformsSortedByCards[i].SetSiblingIndex(i);
            }
        }

        public Transform GetNewChildTransform()
        {
            if (_previousChildren.Count == _currentChildren.Count) return null;

            // A child counts as new when the previous snapshot does not hold it, and only the
            // first such child in current sibling order is returned.
            List<Transform> newChildren = _currentChildren.Where(child => !_previousChildren.Contains(child)).ToList();

            if (newChildren.Count > 0)
            {
                return newChildren.First();
            }

            return null;
        }
    }
}
