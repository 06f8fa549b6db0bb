/*
 * Keeps a string-keyed count dictionary and two weapon slots, both reset to EMPTY in Start;
 * ChangeWeaponOption swaps the two slots' contents.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the two weapon slots; EMPTY marks an empty slot.
/// </summary>
public class backPack : MonoBehaviour {
    public Dictionary<string, int> objDictionary;
    public weaponLibrary.weaponname weapon_1 = weaponLibrary.weaponname.EMPTY;
    public weaponLibrary.weaponname weapon_2 = weaponLibrary.weaponname.EMPTY;
    void Start()
    {
        objDictionary = new Dictionary<string, int>();
        weapon_1 = weapon_2 = weaponLibrary.weaponname.EMPTY;
    }

    /// <summary>
    /// Swapping through a temporary means two calls restore the original order.
    /// </summary>
    public void ChangeWeaponOption() {
        weaponLibrary.weaponname change = weapon_1;
        weapon_1 = weapon_2;
        weapon_2 = change;
    }
}
