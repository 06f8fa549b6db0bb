using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the two weapon slots; 0 is the default enum value for an empty slot.
/// </summary>
public class backPack : MonoBehaviour {
    public Dictionary<string, int> objDictionary;
    public weaponLibrary.weaponname weapon_1 = 0;
    public weaponLibrary.weaponname weapon_2 = 0;
    void Start()
    {
        objDictionary = new Dictionary<string, int>();
        weapon_1 = weapon_2 = 0;
    }

    /// <summary>
    /// Swaps the slots; calling it twice restores the original order.
    /// </summary>
    public void ChangeWeaponOption() {
        weaponLibrary.weaponname change = weapon_1;
        weapon_1 = weapon_2;
        weapon_2 = change;
    }
}
