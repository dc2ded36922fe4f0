/*
 * Extension method that runs the given action once on each direct child of a Transform.
 */
using UnityEngine;
using System;

namespace Scripts.Alvimex
{
    public static class ForTransform
    {
        public static void ForEachChild(this Transform transform, Action<Transform> action)
        {
            foreach (Transform child in transform)
            {
                action(child);
            }
        }
    }
}
