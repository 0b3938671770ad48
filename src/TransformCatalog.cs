using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds the descendants of a root by name. The descendants are listed once, when it is built;
/// with duplicate names the first one found wins.
/// </summary>
public class TransformCatalog
{
    private Dictionary<string, Transform> transforms = new Dictionary<string, Transform>();

    public TransformCatalog(Transform root)
    {
        Add(root);
    }

    /// <summary>
    /// Returns null when no descendant has that name.
    /// </summary>
    public Transform Find(string name)
    {
        Transform result;
        if (name == null || !transforms.TryGetValue(name, out result)) return null;
        return result;
    }

    void Add(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!transforms.ContainsKey(child.name)) transforms.Add(child.name, child);
            Add(child);
        }
    }
}
