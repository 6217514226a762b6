/*
 * Finds a descendant transform by name, depth first. A direct child is matched first, then each
 * child's subtree in index order, giving the first hit or null.
 */
using UnityEngine;

public class FindGameObject  {

    public static Transform FindChild(Transform trans,string name)
    {
        
        Transform tran = trans.FindChild(name);
        if (tran!=null)
        {
            return tran;
        }
        Transform fTransform = null;
        for (int i = 0; i < trans.childCount; i++)
        {
            tran = trans.GetChild(i);
            fTransform = FindChild(tran, name);
            if (fTransform != null)
            {
                return fTransform;
            }
        }
        return null;
    }
}
