/*
 * Loads prefabs from Resources and instantiates them under a parent or at a world position, and
 * also sets sprites on UI images. Every load goes through Spawn, which parents the copy while
 * keeping the prefab's local position, rotation and scale. Load then resets those values to
 * identity and returns the requested component.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CCLoad
{
    public static T Load<T>(string resPath, Transform parent) where T : Component
    {
        // The reset puts the copy exactly at the parent's origin, and GetComponent returns null if
        // the prefab has no T.
        return LoadGameObject(resPath, parent, true).GetComponent<T>();
    }

    public static GameObject LoadGameObject(string resPath, Transform parent, bool resetTransform = false)
    {
        GameObject tObj = Spawn(Resources.Load<GameObject>(resPath), parent);
        if (resetTransform)
        {
            tObj.transform.localPosition = Vector3.zero;
            tObj.transform.localRotation = Quaternion.identity;
            tObj.transform.localScale = Vector3.one;
        }
        return tObj;
    }

    public static GameObject LoadGameObject(string resPath, Vector3 position)
    {
        // With no parent the copy sits at the scene root, so the world position set here replaces
        // the prefab's local one.
        GameObject tObj = Spawn(Resources.Load<GameObject>(resPath), null);
        tObj.transform.position = position;
        return tObj;
    }

    public static GameObject LoadGameObject(GameObject prefab, Transform parent, Vector3 localPos)
    {
        GameObject tObj = Spawn(prefab, parent);
        tObj.transform.localPosition = localPos;
        return tObj;
    }

    public static void SetSprite(Image img, Sprite sprite, bool setNativeSize)
    {
        img.sprite = sprite;
        if (setNativeSize)
            img.SetNativeSize();
    }

    public static void SetSprite(this Image img, string resPath, bool setNativeSize = false)
    {
        // As an extension, img.SetSprite(path) loads the sprite by Resources path and forwards it
        // to the overload above.
        SetSprite(img, Resources.Load<Sprite>(resPath), setNativeSize);
    }

    // Instantiates under the parent keeping the prefab's local transform, as Instantiate(prefab, parent) does.
    static GameObject Spawn(GameObject prefab, Transform parent)
    {
        GameObject tObj = Object.Instantiate(prefab) as GameObject;
        Vector3 tPos = prefab.transform.localPosition;
        Quaternion tRot = prefab.transform.localRotation;
        Vector3 tScale = prefab.transform.localScale;
        // SetParent keeps the world transform by default, which changes the local values, so the
        // prefab's own values are written back afterwards.
        tObj.transform.SetParent(parent);
        tObj.transform.localPosition = tPos;
        tObj.transform.localRotation = tRot;
        tObj.transform.localScale = tScale;
        return tObj;
    }
}
