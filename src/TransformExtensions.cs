using UnityEngine;

public static class TransformExtensions
{
    // the first child (or, if recursive, descendant) with this name; null if none
    public static Transform FindNode(this Transform pTrans, string pName, bool pRecursive)
    {
        for (int i = 0; i < pTrans.childCount; i++)
        {
            Transform tChild = pTrans.GetChild(i);
            if (tChild.name == pName)
                return tChild;
            if (pRecursive)
            {
                Transform tFound = tChild.FindNode(pName, true);
                if (tFound != null)
                    return tFound;
            }
        }
        return null;
    }
}
