/*
 * Holds an angle offset, an arrow prefab and a Destroyed flag kept out of serialization, and
 * caches its RectTransform on first access.
 */
using System;
using UnityEngine;

public class WeaponGenerator : MonoBehaviour
{
    public float angleOffset = 0;
    public RectTransform arrowPrefab;
    RectTransform _rectTransform;
    [NonSerialized]
    public Boolean Destroyed = false;
    
    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }
}
