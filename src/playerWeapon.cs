/*
 * Serializable weapon stats edited in the Inspector; bullets is hidden there and holds the current
 * magazine count, which shooting lowers.
 */
using UnityEngine;

[System.Serializable]
public class playerWeapon
{
    public string name = "Glock";
    public int damage = 10;
    [HideInInspector]
    public int bullets;
    public float range = 100f;

    public weaponLibrary.weaponname objname;
    public int maxBullets = 20;
    public float reloadTime = 2f;
    public float fairRate;
    public string bulletName;
}
