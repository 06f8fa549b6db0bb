/*
 * Stores per-weapon settings set in the inspector, such as damage, range, magazine size, fire
 * rate, aim points, attachment slots and sounds; it holds data only and has no methods.
 */
using UnityEngine;

public class WeaponGraphics : MonoBehaviour
{


    public string gunname = "name"; //名字
    public int damage = 10;//伤害
    public float range = 100f;//距离
    public int maxBullets = 20;// 子弹个数
    public ParticleSystem muzzleFlash;
    public GameObject hitEffectPrefab;
    public float fairRate;//射速 与poolbuller 挂钩
    public float reloadTime = 2f;
    public GameObject pickUpObj;

    public string bulletName;
    [HideInInspector]
    public int currentHaveBullets;//当前弹夹有的子弹数

    //倍镜
    public int currentMirror;//当前装备的倍镜类型
    public int AllowedMaxMirror;//允许的最大倍镜级别
    //瞄准位置
    public Transform AimPoint;
    public Transform MirrorPoint;
    public Transform NoMirrorAimPoint;

    //是否装了配件
    public bool CanUseQian;//前方配件
    public bool CanUseZhong;
    public bool CanUseHou;
    public float openMirrorSpeed;//准直镜凸出速度
     public float VerJitter;//垂直后坐力抖动
    public float HouJitter;

    public float VersionJitter;//垂直偏移
    public float ReplySpeed;//枪的回复速度

    [HideInInspector]
    public Accessories_Base currentAccessoriesZhong;
    [HideInInspector]
    public Accessories_Base currentAccessoriesHou;


    //0:无，1:消焰，2:消音
    [Header("0:无，1:消焰，2:消音")]
    public int hasxiaoyanORxiaoyin;

    public AudioClip level1ShootClip;

    public AudioClip noBulletClip;



}
