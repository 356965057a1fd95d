// Stand-in for NGUITools: AddChild re-parents the (once per scene used) prefab object itself and activates it.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        prefab.transform.parent = parent.transform;
        prefab.SetActive(true);
        return prefab;
    }

    public static void Destroy(Object obj)
    {
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }
}
