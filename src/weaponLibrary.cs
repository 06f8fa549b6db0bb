/*
 * Keeps a scene-wide lookup from weapon names to objects, built in Awake from the inspector array
 * weapons and read through GetCurrentobj.
 */
using System.Collections.Generic;
using UnityEngine;

public class weaponLibrary : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance logs an error and leaves it unchanged.
    /// </summary>
    public static weaponLibrary instance;
    [SerializeField] public weaponLink[] weapons; //所有武器信息
    Dictionary<weaponname, GameObject> weaponsDictionary;
    #region 

    public enum weaponname //武器名
    {
        /// <summary>
        /// EMPTY is 0, the default value, so an unset weaponname field reads as EMPTY.
        /// </summary>
        EMPTY=0,
        base_gun,
        babala_gun,
        hDragon,
        z_Sniper


    } 

    public enum otherthingsName
    {
        Bullet,
        BoomBullet,
        SonicBullet,
        LaserBullet,
        Grenade,
        Smoke,






        Beijing,
        Peijian,
        Buqiang_gun,
        Chongfeng_gun,
        Jiguang_gun,
        Tejiqiang_gun,
        Sniper_gun,




    }
    public enum doorsEnum //门名
    {
        Door,
        ToiletDoor,
        DiguiDoor,
        TVdoor,
        DianshanDoor,
        LightDoor
    }
   [System.Serializable ]
    public struct weaponLink //武器名与对应物体的link
    {
        
        public weaponname typename;
        public GameObject obj;
    }
    #endregion
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than one weaponLibrary in scene.");
        }
        else
        {
            instance = this;
        }
        // Every instance builds its own dictionary, including one that failed the instance check.
        weaponsDictionary=new Dictionary<weaponname, GameObject>();
       
        for (int i = 0; i < weapons.Length; i++)
        {
            // A repeated typename keeps its first entry, and later duplicates are skipped.
            if (!weaponsDictionary.ContainsKey(weapons[i].typename))
            {
                weaponsDictionary.Add(weapons[i].typename, weapons[i].obj);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name missing from the array, including EMPTY unless the
    /// array lists it.
    /// </summary>
    public GameObject GetCurrentobj(weaponname name)
    {
        return weaponsDictionary[name];
    }
}
