/*
 * Drives a player's HUD each frame from components found through SetController, which must run
 * before the first Update because Update reads controller, player, weaponManager and backpack.
 * Start builds sprite lookup tables from the inspector arrays and hides the pack panel and item
 * slots. Update then refreshes crosshair, fuel, health and ammo, shows the scoreboard while P is
 * held, toggles the pack on Tab, and rescans the backpack for the grenade and medicine slots.
 * Other scripts reach the cached components through the getter methods, and isLookingPack is
 * static, so every instance shares one value.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;//记得引用

public class PlayerUI : MonoBehaviour
{
    [SerializeField]//不想让别人直接用，直接在inpsector上拿
    private GameObject shootCross;
    [SerializeField]
    private RectTransform thrusterFuelFill;
    [SerializeField]
    private RectTransform BloodFuelFill;
    [SerializeField]
    private Text Ammunitioncount_text;
    [SerializeField]
    private GameObject scoreBoard;
    [SerializeField]
    public GameObject boomTime;
    
    [SerializeField]
    private GameObject grenade;
    private bool hasGrenade;


    [SerializeField]
    private GameObject medicine;
    private bool hasMedicine;

    
    [SerializeField]
    private RectTransform panel_pack;
    /// <summary>
    /// Pack panel x position whose sign flips on each toggle, so 170 is the hidden side and -170
    /// the shown side.
    /// </summary>
    private float rect_x = 170;

    private playerController controller;
    private Player player;
    private WeaponManager weaponManager;
    private playerShoot shooter;
    private backPack backpack;
    public static bool isLookingPack;


     [System.Serializable]
    public struct weaponUItextureLink
    {
        public weaponLibrary.weaponname typename;
        public Sprite img;
    }

    [Header("枪支对应UI贴图")]
    [SerializeField]
    public weaponUItextureLink[] weapons; //这个是为了在unity上显示
    public Dictionary<weaponLibrary.weaponname, Sprite> weaponsUIDictionary;
    //核心

    [System.Serializable]
    public struct thingsUItextureLink
    {
        public string tname;
        public Sprite img;
    }

    [Header("物品对应UI贴图")]
    [SerializeField]
    public thingsUItextureLink[] Things; //这个是为了在unity上显示
    public Dictionary<string, Sprite> thingsUIDictionary;

    #region Public Methods

    /// <summary>
    /// Caches components from the controller's object, searching its children for backPack; this
    /// must be called before Update runs, or the first frame reads null references.
    /// </summary>
    public void SetController(playerController _controller)
    {
        controller = _controller;
        player = controller.GetComponent<Player>();
        weaponManager = controller.GetComponent<WeaponManager>();
        backpack = controller.GetComponentInChildren<backPack>();
        shooter = _controller.GetComponent<playerShoot>();
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        PauseMenu.IsOn = false; //记得关掉暂停菜单
        panel_pack.anchoredPosition = new Vector2(rect_x, 0);//开始关掉背包

        //转义
        weaponsUIDictionary = new Dictionary<weaponLibrary.weaponname, Sprite>();
        // If a type appears twice in the array, the first entry's sprite is kept and later ones
        // are skipped, which avoids the exception Add throws on a duplicate key.
        for (int i = 0; i < weapons.Length; i++)
        {
            if (!weaponsUIDictionary.ContainsKey(weapons[i].typename))
            {
                weaponsUIDictionary.Add(weapons[i].typename, weapons[i].img);
            }
        }

        //转义物品
        thingsUIDictionary = new Dictionary<string, Sprite>();
        for (int i = 0; i < Things.Length; i++)
        {
            if (!thingsUIDictionary.ContainsKey(Things[i].tname))
            {
                thingsUIDictionary.Add(Things[i].tname, Things[i].img);
            }
        }

        //关闭双方的物品UI
        grenade.transform.GetChild(0).gameObject.SetActive(false);
        grenade.transform.GetChild(1).gameObject.SetActive(false);
        medicine.transform.GetChild(0).gameObject.SetActive(false);
        medicine.transform.GetChild(1).gameObject.SetActive(false);
        PackToLook.ToUpdate = true;
    }

    private void SetFuelAmount(float _amount)
    {
        // Only the y axis is scaled by the amount, so 0.5 draws the bar at half height; the value
        // is not clamped here.
        thrusterFuelFill.localScale = new Vector3(1f, _amount, 1f);

    }
    private void SetBloodAmount(float _amount)
    {
        BloodFuelFill.localScale = new Vector3(1f, _amount, 1f);

    }

    private void SetAmmunitionCount(int _count)
    {
        Ammunitioncount_text.text = _count.ToString();

    }
    private void SetCurrentWeaponHave(weaponLibrary.weaponname name1, weaponLibrary.weaponname name2)
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (controller.isAimming)//准星
        {
            shootCross.SetActive(false);
        }
        else
        {
            shootCross.SetActive(true);
        }

        SetFuelAmount(controller.GetThrusterFuelAmount());//燃料
        SetBloodAmount(player.GetHealthPct());//血量
        // Ammo text updates only while a gun is held, so the last count stays on screen otherwise.
        if (weaponManager.hasGun)
        {
            SetAmmunitionCount(weaponManager.GetCurrentWeapon().bullets);//子弹
        }

        SetCurrentWeaponHave(backpack.weapon_1, backpack.weapon_2);//使用枪支
        // GetKeyDown and GetKeyUp each fire only on the frame of the change, so the board is shown
        // exactly while P is held.
        if (Input.GetKeyDown(KeyCode.P)) //显示分数
        {
            scoreBoard.SetActive(true);
        }
        else if (Input.GetKeyUp(KeyCode.P))
        {
            scoreBoard.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            ToggleBackpack();
        }
        // AwakeGrenade runs before the count refresh below, so a grenade found this frame gets its
        // icon and then its count in the same frame.
        AwakeGrenade();

        AwakeMedicine();

        //是否有炸弹
        string cname = weaponManager.GetCurrentGrenade();
        // A null name means there is no current grenade; the slot is hidden once, and clearing
        // hasGrenade lets AwakeGrenade scan again next frame.
        if (cname != null)
        {
            grenade.transform.GetChild(1).GetComponent<Text>().text = backpack.objDictionary[cname].ToString();
        }
        else
        {
            if (hasGrenade)
            {
                hasGrenade = false;
                grenade.transform.GetChild(0).gameObject.SetActive(false);
                grenade.transform.GetChild(1).gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Scans only while no grenade is shown. Each backpack key is loaded from Resources and checked
    /// for the "boom" tag; with several matches the last one iterated sets the icon and count.
    /// Every key reached this way must also exist in thingsUIDictionary, or the indexer throws.
    /// </summary>
    private void AwakeGrenade()
    {
        if (!hasGrenade)
        {
            foreach (KeyValuePair<string, int> obj in backpack.objDictionary)
            {
                if ((Resources.Load(obj.Key) as GameObject).tag == "boom")
                {
                    hasGrenade = true;

                    grenade.transform.GetChild(0).gameObject.SetActive(true);
                    grenade.transform.GetChild(0).GetComponent<Image>().sprite = thingsUIDictionary[obj.Key];
                    grenade.transform.GetChild(1).gameObject.SetActive(true);
                    grenade.transform.GetChild(1).GetComponent<Text>().text = obj.Value.ToString();
                }
            }
        }
    }
    /// <summary>
    /// Same scan as AwakeGrenade, matching the "medicine" tag, but run every frame: the slot is
    /// hidden first, so medicine used up to a count of 0 leaves it hidden, and the count shown
    /// follows the backpack.
    /// </summary>
    private void AwakeMedicine()
    {
        hasMedicine = false;
        medicine.transform.GetChild(0).gameObject.SetActive(false);
        medicine.transform.GetChild(1).gameObject.SetActive(false);
        if (!hasMedicine)
        {
            foreach (KeyValuePair<string, int> obj in backpack.objDictionary)
            {
                if ((Resources.Load(obj.Key) as GameObject).tag == "medicine" && obj.Value > 0)
                {
                    hasMedicine = true;

                    medicine.transform.GetChild(0).gameObject.SetActive(true);
                    medicine.transform.GetChild(0).GetComponent<Image>().sprite = thingsUIDictionary[obj.Key];
                    medicine.transform.GetChild(1).gameObject.SetActive(true);
                    medicine.transform.GetChild(1).GetComponent<Text>().text = obj.Value.ToString();
                }
            }
        }
    }
    /// <summary>
    /// Updates the grenade slot for the named item; the name must be a key in both
    /// thingsUIDictionary and the backpack's objDictionary, since both are read with the indexer.
    /// </summary>
    public void SetGrenadeImg(string name)
    {
        //方法顺序不得调换
        grenade.transform.GetChild(0).GetComponent<Image>().sprite = thingsUIDictionary[name];

        grenade.transform.GetChild(1).GetComponent<Text>().text = backpack.objDictionary[name].ToString();
    }
    /// <summary>
    /// Same as SetGrenadeImg for the medicine slot, with the same requirement that the name is in
    /// both dictionaries.
    /// </summary>
    public void SetMedicineImg(string name)
    {
        //方法顺序不得调换
        medicine.transform.GetChild(0).GetComponent<Image>().sprite = thingsUIDictionary[name];

        medicine.transform.GetChild(1).GetComponent<Text>().text = backpack.objDictionary[name].ToString();
    }
    /// <summary>
    /// Example: rect_x starts at 170, so the first Tab makes it -170, tweens the panel to x -170
    /// over 0.5 s and frees the cursor. The next Tab makes it 170 again and locks the cursor.
    /// </summary>
    private void ToggleBackpack()
    {
        rect_x = -rect_x;
        panel_pack.DOAnchorPos(new Vector2(rect_x, 0f), 0.5f);

        if (rect_x < 0)//左边
        {
            isLookingPack = true;
            Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
        else
        {
            isLookingPack = false;
			Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked; //除非游戏结束菜单出来才能隐藏鼠标
        }
    }
    /// <summary>
    /// Shows the countdown object and passes the delay to its grenadeBoomDelay component, which
    /// must be present on boomTime.
    /// </summary>
    public void SetBoomTiming(float delay)
    {
        boomTime.SetActive(true);
        boomTime.GetComponent<grenadeBoomDelay>().Setup(delay);
    }
    #region 返回控制组件
    /// <summary>
    /// These give other scripts the components cached by SetController, and they return null until
    /// it has run.
    /// </summary>
    public backPack getPackComponent()
    {
        return backpack;
    }
	public WeaponManager getWeaponManagerComponent()
    {
        return weaponManager;
    }
    public playerShoot getPlayerShootComponent()
    {
        return shooter ;
    }
    #endregion
}
