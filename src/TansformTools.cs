/*
 * Searches depth-first, checking each transform before its children, for the first object with
 * exactly this name among the transform and all its descendants; returns null when none match.
 */
using UnityEngine;

public static class TansformTools
{
    public static Transform FindInHierarchy(this Transform myTransform, string name)
    {
        if (myTransform.name == name)
        {
            return myTransform;
        }

        foreach (Transform child in myTransform)
        {
            Transform found = FindInHierarchy(child, name);
            if (found)
            {
                return found;
            }
        }
        return null;
    }
}
