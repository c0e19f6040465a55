/*
 * Stores an integer Identity; its Start method has an empty body.
 */
using UnityEngine;

public class WeaponRegister : MonoBehaviour
{
    public int Identity;
    void Start()
    {
    }
}
