using UnityEngine;

public static class TransformUtils
{
    public static void RemoveAllChildren(Transform transform)
    {
        // Backwards, as each child leaves the parent when destroyed.
        for (var i = transform.childCount - 1; i >= 0; i--)
            Object.DestroyImmediate(transform.GetChild(i).gameObject);
    }
}
