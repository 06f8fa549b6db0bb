using UnityEngine;

/// <summary>
/// An attachment's data. The recoil factors multiply the gun's base values while it is fitted.
/// </summary>
public class Accessories_Base : MonoBehaviour
{
    [Header("1:kou，2:woba，3:tuo，4:jing")]
    public int position;
    [Header("1:消焰，2:消音")]
    public int kou_type;
    //只适用于这把武器，EMPTY为不限
    public weaponLibrary.weaponname onlyWeapon;
    //适用的武器种类
    public weaponLibrary.otherthingsName typeName;
    //倍镜类型
    public int mirrorType;
    public string selfName;

    public float _ReplySpeed = 1f;
    public float _VerJitter = 1f;
    public float _HouJitter = 1f;
    public float _VersionJitter = 1f;
}
