/*
 * Sets a layer on an object and every descendant, depth first, skipping a null object or child.
 */
using UnityEngine;

public class Util
{

    public static void SetLayerRecursively(GameObject _obj, int _newLayer)
    {
        if (_obj == null)
            return;

        _obj.layer = _newLayer;

        foreach (Transform child in _obj.transform)
        {
            if (child == null)
                continue;

            SetLayerRecursively(child.gameObject, _newLayer);
        }
    }
}
