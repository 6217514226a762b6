/*
 * Unity Transform helpers for destroying every child and for instantiating a prefab under a
 * parent.
 */
using UnityEngine;

namespace QuavaVan
{
    public static class TransformExtension
    {
        public static void DestroyChildren(this Transform trans)
        {
            foreach (Transform child in trans)
            {
                Object.Destroy(child.gameObject);
            }
        }

        public static Transform AddChildFromPrefab(this Transform trans, Transform prefab, string name = null)
        {
            Transform child = Object.Instantiate(prefab);
            // Passing false keeps the prefab's local position, rotation and scale rather than
            // preserving its world pose.
            child.SetParent(trans, false);
            if (name != null)
            {
                child.gameObject.name = name;
            }
            return child;
        }
    }
}
