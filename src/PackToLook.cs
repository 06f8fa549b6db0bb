/*
 * Rebuilds the inventory panel from the player's backPack whenever the static ToUpdate flag is
 * raised. Other code raises the flag. On the next Update this component destroys the old UI
 * entries and redraws both weapon slots with their four attachment slots. It then lays out entries
 * for every carried item and asks the shoot component to refresh its shake data. Attachment state
 * comes from WeaponGraphics reached through the parent PlayerUI's weapon manager, either on the
 * gun in hand or on the one stowed in the back holder. Item entries come from prefabs loaded
 * through Resources by their dictionary key.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackToLook : MonoBehaviour
{
    /// <summary>
    /// Parents for the weapon entry of slot 1 and slot 2; each holds at most one child, which is
    /// destroyed before every redraw.
    /// </summary>
    [SerializeField] private Transform weapon_1_transform;
    [SerializeField] private Transform weapon_2_transform;
    [SerializeField] private GameObject weapon_ui_item;
    [SerializeField] public GameObject thing_ui_Item;
    [SerializeField] public GameObject accessories_ui_item;
    [SerializeField] public Transform parent;
    private backPack pack;
    /// <summary>
    /// Attachment slot containers for gun 1. Each is hidden when the gun cannot take that kind of
    /// attachment. Only its first child is destroyed on redraw, so each container must hold no more
    /// than one entry.
    /// </summary>
    public GameObject gun1_jing,gun1_qian,gun1_zhong,gun1_hou;
    public GameObject gun2_jing,gun2_qian,gun2_zhong,gun2_hou;
    /// <summary>
    /// Static and shared by every instance; the first instance whose Update runs after the flag is
    /// raised does the redraw and clears it.
    /// </summary>
    public static bool ToUpdate = false;
    void Start()
    {
        // The backPack is fetched only once here, so UpdateItem depends on Start having run first.
        pack = GetComponentInParent<PlayerUI>().getPackComponent();
    }
    void Update()
    {
        if (ToUpdate)
        {
            UpdateItem();
            ToUpdate = false;
            // SetShakeData runs once per refresh, after the panel has been rebuilt.
            GetComponentInParent<PlayerUI>().getPlayerShootComponent().SetShakeData();
        }
    }

    public void UpdateItem()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop visits every entry.
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
        // The weapon and attachment containers are emptied separately from the item list, because
        // their entries are redrawn into fixed parents rather than into parent.
        if (weapon_1_transform.childCount != 0)
            Destroy(weapon_1_transform.GetChild(0).gameObject);
        if (weapon_2_transform.childCount != 0)
            Destroy(weapon_2_transform.GetChild(0).gameObject);
        if (gun1_jing.transform.childCount != 0)
            Destroy(gun1_jing.transform.GetChild(0).gameObject);
        if (gun1_qian.transform.childCount != 0)
            Destroy(gun1_qian.transform.GetChild(0).gameObject);
        if (gun1_zhong.transform.childCount != 0)
            Destroy(gun1_zhong.transform.GetChild(0).gameObject);
        if (gun1_hou.transform.childCount != 0)
            Destroy(gun1_hou.transform.GetChild(0).gameObject);
        if (gun2_jing.transform.childCount != 0)
            Destroy(gun2_jing.transform.GetChild(0).gameObject);
        if (gun2_qian.transform.childCount != 0)
            Destroy(gun2_qian.transform.GetChild(0).gameObject);
        if (gun2_zhong.transform.childCount != 0)
            Destroy(gun2_zhong.transform.GetChild(0).gameObject);
        if (gun2_hou.transform.childCount != 0)
            Destroy(gun2_hou.transform.GetChild(0).gameObject);

        // An EMPTY weapon slot hides all four attachment slots for that gun.
        if (pack.weapon_1 != weaponLibrary.weaponname.EMPTY)
        {
            GameObject item = Instantiate(weapon_ui_item, weapon_1_transform);
            // The slot entry gets the weapon name, the name of the library's pickUpObj for that
            // weapon, and the slot index 1.
            item.GetComponent<gun_UI_Control>().setUp(pack.weapon_1, weaponLibrary.instance.GetCurrentobj(pack.weapon_1).GetComponent<WeaponGraphics>().pickUpObj.name, 1);
            WeaponGraphics tempwea;
            // If slot 1 is the gun in hand, its live graphics hold the attachment state. Otherwise
            // the stowed copy under backHolder[0] does, so that holder needs a child whenever
            // weapon_1 is not EMPTY.
            if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 1)
            {
                tempwea = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }
            else
            {
                tempwea = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[0].GetChild(0).GetComponent<WeaponGraphics>();
            }
            // An AllowedMaxMirror of zero hides the sight slot. Otherwise a currentMirror above
            // zero adds an entry keyed by that number plus the suffix, so 4 gives "4beijing",
            // while 0 leaves the slot shown but empty.
            if (tempwea.AllowedMaxMirror == 0)
            {
                gun1_jing.SetActive(false);
            }
            else
            {
                gun1_jing.SetActive(true);
                if (tempwea.currentMirror > 0)
                {
                    GameObject jing = Instantiate(accessories_ui_item, gun1_jing.transform);
                    jing.GetComponent<peijian_UI_Control>().setUp(tempwea.currentMirror + "beijing");
                }
            }
            // hasxiaoyanORxiaoyin picks the muzzle entry: 1 and 2 each map to their own key, and
            // any other value leaves the slot visible but empty.
            if (!tempwea.CanUseQian)
            {
                gun1_qian.SetActive(false);
            }
            else
            {
                gun1_qian.SetActive(true);
                if (tempwea.hasxiaoyanORxiaoyin == 1)
                {
                    GameObject qian = Instantiate(accessories_ui_item, gun1_qian.transform);
                    qian.GetComponent<peijian_UI_Control>().setUp("xiaoyanqi");
                }
                else if (tempwea.hasxiaoyanORxiaoyin == 2)
                {
                    GameObject qian = Instantiate(accessories_ui_item, gun1_qian.transform);
                    qian.GetComponent<peijian_UI_Control>().setUp("xiaoyinqi");
                }
            }
            // The middle and rear slots show an entry only when an attachment object is fitted,
            // and that object's selfName is used as the key.
            if (!tempwea.CanUseZhong)
            {
                gun1_zhong.SetActive(false);
            }
            else
            {
                gun1_zhong.SetActive(true);
                if (tempwea.currentAccessoriesZhong != null)
                {
                    GameObject zhong = Instantiate(accessories_ui_item, gun1_zhong.transform);
                    zhong.GetComponent<peijian_UI_Control>().setUp(tempwea.currentAccessoriesZhong.selfName);
                }
            }
            if (!tempwea.CanUseHou)
            {
                gun1_hou.SetActive(false);
            }
            else
            {
                gun1_hou.SetActive(true);
                if (tempwea.currentAccessoriesHou != null)
                {
                    GameObject hou = Instantiate(accessories_ui_item, gun1_hou.transform);
                    hou.GetComponent<peijian_UI_Control>().setUp(tempwea.currentAccessoriesHou.selfName);
                }
            }
        }
        else
        {
            gun1_jing.SetActive(false);
            gun1_qian.SetActive(false);
            gun1_zhong.SetActive(false);
            gun1_hou.SetActive(false);
        }
        // Slot 2 follows the same steps as slot 1, using index 2, NumPlayerChoose 2 and
        // backHolder[1].
        if (pack.weapon_2 != weaponLibrary.weaponname.EMPTY)
        {
            GameObject item = Instantiate(weapon_ui_item, weapon_2_transform);
            item.GetComponent<gun_UI_Control>().setUp(pack.weapon_2, weaponLibrary.instance.GetCurrentobj(pack.weapon_2).GetComponent<WeaponGraphics>().pickUpObj.name, 2);
            WeaponGraphics tempwea;
            if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 2)
            {
                tempwea = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }
            else
            {
                tempwea = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();
            }
            if (tempwea.AllowedMaxMirror == 0)
            {
                gun2_jing.SetActive(false);
            }
            else
            {
                gun2_jing.SetActive(true);
                if (tempwea.currentMirror > 0)
                {
                    GameObject jing = Instantiate(accessories_ui_item, gun2_jing.transform);
                    jing.GetComponent<peijian_UI_Control>().setUp(tempwea.currentMirror + "beijing");
                }
            }
            if (!tempwea.CanUseQian)
            {
                gun2_qian.SetActive(false);
            }
            else
            {
                gun2_qian.SetActive(true);
                if (tempwea.hasxiaoyanORxiaoyin == 1)
                {
                    GameObject qian = Instantiate(accessories_ui_item, gun2_qian.transform);
                    qian.GetComponent<peijian_UI_Control>().setUp("xiaoyanqi");
                }
                else if (tempwea.hasxiaoyanORxiaoyin == 2)
                {
                    GameObject qian = Instantiate(accessories_ui_item, gun2_qian.transform);
                    qian.GetComponent<peijian_UI_Control>().setUp("xiaoyinqi");
                }
            }
            if (!tempwea.CanUseZhong)
            {
                gun2_zhong.SetActive(false);
            }
            else
            {
                gun2_zhong.SetActive(true);
                if (tempwea.currentAccessoriesZhong != null)
                {
                    GameObject zhong = Instantiate(accessories_ui_item, gun2_zhong.transform);
                    zhong.GetComponent<peijian_UI_Control>().setUp(tempwea.currentAccessoriesZhong.selfName);
                }
            }
            if (!tempwea.CanUseHou)
            {
                gun2_hou.SetActive(false);
            }
            else
            {
                gun2_hou.SetActive(true);
                if (tempwea.currentAccessoriesHou != null)
                {
                    GameObject hou = Instantiate(accessories_ui_item, gun2_hou.transform);
                    hou.GetComponent<peijian_UI_Control>().setUp(tempwea.currentAccessoriesHou.selfName);
                }
            }
        }
        else
        {
            gun2_jing.SetActive(false);
            gun2_qian.SetActive(false);
            gun2_zhong.SetActive(false);
            gun2_hou.SetActive(false);
        }
        // Each key is a Resources path; a key that is not a loadable prefab leaves prefab null and
        // the tag check throws.
        foreach (KeyValuePair<string, int> pair in pack.objDictionary)
        {
            GameObject prefab = Resources.Load(pair.Key) as GameObject;
            // Only the tags bullet, boom and Pickuppeijian produce entries; a prefab with any
            // other tag is skipped without error.
            if (prefab.tag == "bullet")
            {
                // Stack size, label, description and colour come from the SceneObjectPlay on the
                // bullet's source object, not from the loaded prefab itself.
                GameObject bullet = prefab.GetComponent<bullet_base>().sourseOBJ;
                int num = bullet.GetComponent<SceneObjectPlay>().num;
                string nickname = bullet.GetComponent<SceneObjectPlay>().NickName;
                string information = bullet.GetComponent<SceneObjectPlay>().information;
                Color co = bullet.GetComponent<SceneObjectPlay>().color;
                // Counts are split into full stacks plus one remainder stack. With num 30 and 75
                // rounds, filenum is 2 and lastfilenum is 15, giving entries of 30, 30 and 15. num
                // must be non-zero or the division throws.
                int filenum = pair.Value / num;
                int lastfilenum = pair.Value % num;
                string Name = prefab.GetComponent<bullet_base>().sourseOBJ.name;
                for (int i = 0; i < filenum; i++)
                {
                    GameObject item = Instantiate(thing_ui_Item, parent);
                    // Each entry receives the Resources key, display name, source object name,
                    // stack count, description and colour in that order.
                    item.GetComponentInChildren<thing_UI_control>().setUp(pair.Key, nickname, Name, num, information, co);
                }
                if (lastfilenum != 0)
                {
                    GameObject item = Instantiate(thing_ui_Item, parent);
                    item.GetComponentInChildren<thing_UI_control>().setUp(pair.Key, nickname, Name, lastfilenum, information, co);
                }
            }else if (prefab.tag == "boom")
            {
                GameObject boom = prefab.GetComponent<grenade_base>().sourceOBJ;
                // Grenades use a fixed stack size of 3 instead of a value read from
                // SceneObjectPlay, so 7 grenades show as entries of 3, 3 and 1.
                int num = 3;
                string nickname = boom.GetComponent<SceneObjectPlay>().NickName;
                string information = boom.GetComponent<SceneObjectPlay>().information;
                Color co = boom.GetComponent<SceneObjectPlay>().color;
                int filenum = pair.Value / num;
                int lastfilenum = pair.Value % num;
                string Name = prefab.GetComponent<grenade_base>().sourceOBJ.name;
                for (int i = 0; i < filenum; i++)
                {
                    GameObject item = Instantiate(thing_ui_Item, parent);
                    item.GetComponentInChildren<thing_UI_control>().setUp(pair.Key, nickname, Name, num, information, co);
                }
                if (lastfilenum != 0)
                {
                    GameObject item = Instantiate(thing_ui_Item, parent);
                    item.GetComponentInChildren<thing_UI_control>().setUp(pair.Key, nickname, Name, lastfilenum, information, co);
                }
            }else if (prefab.tag == "Pickuppeijian")
            {
                // Attachments never stack: each unit gets its own entry with count 1, and the key
                // is passed as both the path and the name.
                string nickname = prefab.GetComponent<SceneObjectPlay>().NickName;
                string information = prefab.GetComponent<SceneObjectPlay>().information;
                Color co = prefab.GetComponent<SceneObjectPlay>().color;
                for (int i = 0; i < pair.Value; i++)
                {
                    GameObject item = Instantiate(thing_ui_Item, parent);
                    item.GetComponentInChildren<thing_UI_control>().setUp(pair.Key, nickname, pair.Key, 1, information, co);
                }
            }
        }
    }
}
