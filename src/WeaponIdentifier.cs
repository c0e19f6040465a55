/*
 * Holds an integer identifier set on its GameObject.
 */
using UnityEngine;

public class WeaponIdentifier : MonoBehaviour
{
    public int identifier;
}
