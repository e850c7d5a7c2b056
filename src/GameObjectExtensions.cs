/*
 * Sets the layer on a GameObject and, by recursion through its Transform children, on every
 * descendant.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayerRecursively(this GameObject obj, int layer)
    {
        obj.layer = layer;

        foreach (Transform child in obj.transform)
            child.gameObject.SetLayerRecursively(layer);
    }
}
