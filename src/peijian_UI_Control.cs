/*
 * Makes an accessory icon in the inventory UI draggable and, when it is released, applies the drop
 * to the attachment fields of the two equipped guns. setUp fills the icon from PlayerUI's sprite
 * dictionary. OnBeginDrag stores the WeaponGraphics of weapon 1 and weapon 2 in gun1 and gun2,
 * then lifts the icon out of its slot, and OnDrag keeps it under the pointer. OnEndDrag reads the
 * UI object under the pointer and branches on its name or its parent's name: the pack background,
 * playerUI, or one of the kou, woba, tuo and jing slots of either gun. A refused drop ends in
 * GoBack, and OnBeginDrag must run before OnEndDrag because gun1, gun2 and commonParent are set
 * only there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


/// <summary>
/// Needs a CanvasGroup on the same object and a PlayerUI somewhere above it in the hierarchy. Each
/// handler looks PlayerUI up again with GetComponentInParent instead of caching it.
/// </summary>
public class peijian_UI_Control : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    /// <summary>
    /// The Image whose sprite setUp replaces. It is assigned in the inspector.
    /// </summary>
    [SerializeField]Image img;
    /// <summary>
    /// Key of the accessory. It indexes thingsUIDictionary and the pack's objDictionary, and it is
    /// the path given to Resources.Load. When this icon is the drop target of another icon's drag,
    /// the other icon reads this field to find the accessory already in the slot.
    /// </summary>
    [HideInInspector]public string objname;
    string sourcename;
    /// <summary>
    /// The slot the icon sat in when the drag began. Its name, such as kou1 or jing2, tells
    /// OnEndDrag which gun the accessory came from, and GoBack reparents the icon to it.
    /// </summary>
    Transform commonParent;

    /// <summary>
    /// Set only in OnBeginDrag. A gun whose pack entry is weaponLibrary.weaponname.EMPTY is skipped, so the field
    /// keeps whatever value it had before.
    /// </summary>
    WeaponGraphics gun1, gun2;

    /// <summary>
    /// 从代码里设置其配件图标
    /// </summary>
    /// <param name="sourname"></param>
    public void setUp(string sourname)
    {
        // The key is kept on the icon because OnEndDrag loads the accessory prefab with it and
        // reports it to the pack or to CmdLoadGoods.
        objname = sourname;
        // The sprite is looked up under the same key that was just stored.
        img.sprite = GetComponentInParent<PlayerUI>().thingsUIDictionary[objname];
    }

    /// <summary>
    /// Picks the two guns by NumPlayerChoose. With 1, the gun in hand is weapon 1 and weapon 2 is
    /// read from backHolder[1]. With 2, the roles flip and weapon 1 comes from backHolder[0]. With
    /// any other value, both guns are read from the first child of their back holders. For example,
    /// with NumPlayerChoose 2 and both weapons present, gun2 comes from GetCurrentGraphics and gun1
    /// from backHolder[0].GetChild(0).
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // 存着武器
        if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 1)
        {
            // num = 1，目前使用武器为武器1
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {
                // Weapon 1 is the one in hand, so its graphics come from the weapon manager's
                // current graphics.
                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {
                // Weapon 2 is looked up whether or not weapon 1 exists.
                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();
            }
        }
        else if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 2)
        {
            // Weapon 2 is in hand in this case.
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {
                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {
                // The weapon not in hand is taken as the first child of its back holder.
                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[0].GetChild(0).GetComponent<WeaponGraphics>();
            }
        }
        else
        {
            // No weapon is in hand, so both guns come from their back holders.
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {
                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[0].GetChild(0).GetComponent<WeaponGraphics>();
            }
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {
                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();
            }
        }


        // The slot must be remembered before reparenting, because GoBack and every slot-name check
        // in OnEndDrag use it.
        commonParent = this.transform.parent;
        // Moving the icon three levels up takes it out of its slot. As the newest child it is
        // drawn over the other slots while it follows the pointer.
        transform.SetParent(transform.parent.parent.parent);
        // Snaps the icon to the pointer at once, so it does not jump on the first OnDrag.
        this.transform.position = eventData.position;
        // With raycasts off, the raycast at the end of the drag reports the object beneath the
        // icon, not the icon itself. GoBack and the final else branch of OnEndDrag turn raycasts
        // back on.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Runs on each pointer move during the drag and keeps the icon under the pointer.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        this.transform.position = eventData.position;
    }

    /// <summary>
    /// The drop tests run in this order: nothing hit, the pack background, playerUI, then the eight
    /// slots. A slot matches when the hit object is the slot itself, which means the slot is empty.
    /// It also matches when the hit object is a child of the slot, which means an icon already sits
    /// there, and that child is then read as another peijian_UI_Control.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        // With no UI object under the pointer, the icon goes back.
        if (eventData.pointerCurrentRaycast.gameObject == null)
        {
            // The early return keeps the name checks below from reading a null object.
            GoBack();
            return;
        }
        // Dropping on either background unequips the accessory. Its position value picks the
        // field: 1 is kou, 2 is woba, 3 is tuo and 4 is jing. The name of commonParent then picks
        // gun1 or gun2. If the icon did not start in a slot of that kind, no gun field changes,
        // but the pack count still goes up.
        if (eventData.pointerCurrentRaycast.gameObject.name == "bg" || eventData.pointerCurrentRaycast.gameObject.name == "things_bg")
        {
            // kou and jing are cleared by writing 0, while woba and tuo are cleared by writing
            // null.
            if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 1)
            {
                if (commonParent.name == "kou1")
                {
                    gun1.hasxiaoyanORxiaoyin = 0;
                }
                else if (commonParent.name == "kou2")
                {
                    gun2.hasxiaoyanORxiaoyin = 0;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 2)
            {
                if (commonParent.name == "woba1")
                {
                    gun1.currentAccessoriesZhong = null;
                }
                else if (commonParent.name == "woba2")
                {
                    gun2.currentAccessoriesZhong = null;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 3)
            {
                if (commonParent.name == "tuo1")
                {
                    gun1.currentAccessoriesHou = null;
                }
                else if (commonParent.name == "tuo2")
                {
                    gun2.currentAccessoriesHou = null;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 4)
            {
                if (commonParent.name == "jing1")
                {
                    gun1.currentMirror = 0;
                }
                else if (commonParent.name == "jing2")
                {
                    gun2.currentMirror = 0;
                }
            }
            // Adds one to the pack entry for this key, so the accessory is counted in the pack
            // again.
            GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]++;
            // Unity's Destroy takes effect at the end of the frame, so the flag on the next line
            // is still set.
            Destroy(this.gameObject);
            // The static flag asks PackToLook to refresh. The icon is not moved back to the pack
            // here.
            PackToLook.ToUpdate = true;
            return;
        }
        // Same unequip as the background branch. Here the accessory leaves through CmdLoadGoods
        // instead of the pack count, and PackToLook.ToUpdate is not set.
        if (eventData.pointerCurrentRaycast.gameObject.name == "playerUI")
        {
            if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 1)
            {
                if (commonParent.name == "kou1")
                {
                    gun1.hasxiaoyanORxiaoyin = 0;
                }
                else if (commonParent.name == "kou2")
                {
                    gun2.hasxiaoyanORxiaoyin = 0;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 2)
            {
                if (commonParent.name == "woba1")
                {
                    gun1.currentAccessoriesZhong = null;
                }
                else if (commonParent.name == "woba2")
                {
                    gun2.currentAccessoriesZhong = null;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 3)
            {
                if (commonParent.name == "tuo1")
                {
                    gun1.currentAccessoriesHou = null;
                }
                else if (commonParent.name == "tuo2")
                {
                    gun2.currentAccessoriesHou = null;
                }
            }
            else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 4)
            {
                if (commonParent.name == "jing1")
                {
                    gun1.currentMirror = 0;
                }
                else if (commonParent.name == "jing2")
                {
                    gun2.currentMirror = 0;
                }
            }
            // Passes the accessory key with a count of 1.
            GetComponentInParent<PlayerUI>().getWeaponManagerComponent().CmdLoadGoods(objname, 1);

            Destroy(this.gameObject);
            return;
        }
        // 选择了kou1
        if (eventData.pointerCurrentRaycast.gameObject.name == "kou1" 
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou1")
        {
            // kou1 accepts the drop only if gun1.CanUseQian is true and the accessory's position
            // is 1. After that, an accessory whose onlyWeapon is set must name gun1's PickUpObj
            // weaponname. Any other accessory must have a typeName equal to gun1's PickUpObj
            // thingsName.
            if(gun1.CanUseQian && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 1)
            {
                if(((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    // An accessory bound to a single weapon is checked by weapon name only, and
                    // the typeName test below is skipped.
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "kou1")
                        {
                            // When the icon did not start in kou1, gun2's kou value is reset to 0.
                            // That is the move from kou2 to kou1.
                            gun2.hasxiaoyanORxiaoyin = 0;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if(eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou1")
                        {
                            // On an occupied kou1, gun2 takes gun1's current value before gun1 is
                            // overwritten, so the two guns swap. Writing gun1 first would lose its
                            // old value.
                            gun2.hasxiaoyanORxiaoyin = gun1.hasxiaoyanORxiaoyin;
                        }
                        // 赋值给此时的枪
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 1)
                        {
                            // kou_type 1 and 2 are stored as they are. Any other kou_type leaves
                            // gun1's value as it was.
                            gun1.hasxiaoyanORxiaoyin = 1;
                        }
                        else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 2)
                        {
                            gun1.hasxiaoyanORxiaoyin = 2;
                        }
                        // Only the dragged icon is destroyed here. The icon already in the slot is
                        // left as it is.
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    // Accessories without onlyWeapon are matched by typeName against the gun's
                    // thingsName.
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "kou1")
                        {
                            gun2.hasxiaoyanORxiaoyin = 0;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou1")
                        {
                            // On this path a swap is allowed only when the icon already in kou1
                            // has the same typeName as the dragged one. By this point gun2's value
                            // has already been reset if the drag started outside kou1.
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                                == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun2.hasxiaoyanORxiaoyin = gun1.hasxiaoyanORxiaoyin;
                            }
                            else
                            {
                                // Returning here skips the kou_type writes and the destroy below.
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 1)
                        {
                            gun1.hasxiaoyanORxiaoyin = 1;
                        }
                        else if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 2)
                        {
                            gun1.hasxiaoyanORxiaoyin = 2;
                        }
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                
            }
            else
            {
                GoBack();
            }
        }
        // 选择了kou2
        else if (eventData.pointerCurrentRaycast.gameObject.name == "kou2" 
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
        {
            // The kou2 branch repeats the kou1 rules with gun1 and gun2 exchanged.
            if (gun2.CanUseQian && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 1)
            {
                if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "kou2")
                        {
                            gun1.hasxiaoyanORxiaoyin = 0;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
                        {
                            gun1.hasxiaoyanORxiaoyin = gun2.hasxiaoyanORxiaoyin;
                        }
                        // 赋值给此时的枪
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 1)
                        {
                            gun2.hasxiaoyanORxiaoyin = 1;
                        }
                        // A plain if here has the same effect as else if, because kou_type cannot
                        // be both 1 and 2.
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 2)
                        {
                            gun2.hasxiaoyanORxiaoyin = 2;
                        }
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "kou2")
                        {
                            gun1.hasxiaoyanORxiaoyin = 0;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
                        {
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                               == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun1.hasxiaoyanORxiaoyin = gun2.hasxiaoyanORxiaoyin;
                            }
                            else
                            {
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 1)
                        {
                            gun2.hasxiaoyanORxiaoyin = 1;
                        }
                        if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().kou_type == 2)
                        {
                            gun2.hasxiaoyanORxiaoyin = 2;
                        }
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
            }
            
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "woba1"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
        {
            // woba1 takes accessories of position 2 when gun1.CanUseZhong is true. Unlike woba2,
            // tuo and jing, it does not check the Pickuppeijian tag.
            if (gun1.CanUseZhong && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 2)
            {
                // The reference stored below is the Accessories_Base on the prefab asset returned
                // by Resources.Load, not on a scene instance.
                if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "woba1")
                        {
                            gun2.currentAccessoriesZhong = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
                        {
                            // Swap order: gun2 takes gun1's Accessories_Base reference before gun1
                            // receives the new one.
                            gun2.currentAccessoriesZhong = gun1.currentAccessoriesZhong;
                        }
                        // 赋值给此时的枪
                        gun1.currentAccessoriesZhong = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        // The dragged icon goes away and PackToLook is flagged, just as in the kou
                        // branches.
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "woba1")
                        {
                            gun2.currentAccessoriesZhong = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
                        {
                            // The swap needs the occupying icon's typeName to equal the dragged
                            // one's. Otherwise the icon returns and nothing below runs.
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                                == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun2.currentAccessoriesZhong = gun1.currentAccessoriesZhong;
                            }
                            else
                            {
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        gun1.currentAccessoriesZhong = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                
            }
            
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "woba2"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
        {
            // woba2 also requires the loaded prefab to carry the Pickuppeijian tag before the
            // position-2 check.
            if (gun2.CanUseZhong && ((GameObject)Resources.Load(objname)).tag == "Pickuppeijian"
                && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 2)
            {
                if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "woba2")
                        {
                            gun1.currentAccessoriesZhong = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
                        {
                            gun1.currentAccessoriesZhong = gun2.currentAccessoriesZhong;
                        }
                        // 赋值给此时的枪
                        gun2.currentAccessoriesZhong = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "woba2")
                        {
                            gun1.currentAccessoriesZhong = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
                        {
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                            == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun1.currentAccessoriesZhong = gun2.currentAccessoriesZhong;
                            }
                            else
                            {
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        gun2.currentAccessoriesZhong = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                
            }
            
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "tuo1"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
        {
            // tuo1 takes position-3 accessories when gun1.CanUseHou is true and the tag matches.
            // It writes currentAccessoriesHou using the same onlyWeapon, typeName and swap rules
            // as woba.
            if (gun1.CanUseHou && ((GameObject)Resources.Load(objname)).tag == "Pickuppeijian"
                && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 3)
            {
                if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "tuo1")
                        {
                            gun2.currentAccessoriesHou = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
                        {
                            gun2.currentAccessoriesHou = gun1.currentAccessoriesHou;
                        }
                        // 赋值给此时的枪
                        gun1.currentAccessoriesHou = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "tuo1")
                        {
                            gun2.currentAccessoriesHou = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
                        {
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                            == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun2.currentAccessoriesHou = gun1.currentAccessoriesHou;
                            }
                            else
                            {
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        gun1.currentAccessoriesHou = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                
            }
            
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "tuo2"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
        {
            // The tuo2 branch repeats the tuo1 rules with gun1 and gun2 exchanged.
            if (gun2.CanUseHou && ((GameObject)Resources.Load(objname)).tag == "Pickuppeijian"
                && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 3)
            {
                if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "tuo2")
                        {
                            gun1.currentAccessoriesHou = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
                        {
                            gun1.currentAccessoriesHou = gun2.currentAccessoriesHou;
                        }
                        // 赋值给此时的枪
                        gun2.currentAccessoriesHou = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                else
                {
                    if (((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                    {
                        // 如果是自己的配件到另一把配件上
                        if (commonParent.name != "tuo2")
                        {
                            gun1.currentAccessoriesHou = null;
                        }
                        // 如果是本枪的消音到另一把枪的配件上
                        if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
                        {
                            if (((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<Accessories_Base>().typeName
                            == ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().typeName)
                            {
                                gun1.currentAccessoriesHou = gun2.currentAccessoriesHou;
                            }
                            else
                            {
                                GoBack();
                                return;
                            }
                        }
                        // 赋值给此时的枪
                        gun2.currentAccessoriesHou = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>();
                        Destroy(this.gameObject);
                        PackToLook.ToUpdate = true;
                    }
                    else
                    {
                        GoBack();
                    }
                }
                
            }
            
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "jing1"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing1")
        {
            // The limit is checked with SceneObjectPlay.mirrortype, but the value stored below is
            // Accessories_Base.mirrorType. For example, an AllowedMaxMirror of 4 accepts a
            // mirrortype of 4 (4 >= 4) and refuses 6. No onlyWeapon or typeName test applies to
            // jing.
            if (gun1.AllowedMaxMirror >= ((GameObject)Resources.Load(objname)).GetComponent<SceneObjectPlay>().mirrortype 
                && ((GameObject)Resources.Load(objname)).tag == "Pickuppeijian"
                && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 4)
            {
                // 如果是自己的配件到另一把配件上
                if (commonParent.name != "jing1")
                {
                    // When the icon did not start in jing1, gun2's currentMirror is reset to 0.
                    gun2.currentMirror = 0;
                }
                // 如果是本枪的消音到另一把枪的配件上
                if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing1")
                {
                    // The swap is allowed only if gun2 can take the accessory already in jing1,
                    // meaning its mirrortype is no more than gun2.AllowedMaxMirror. Otherwise the
                    // icon returns and gun1 keeps its current value.
                    if (gun2.AllowedMaxMirror >=
                        ((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<SceneObjectPlay>().mirrortype)
                    {
                        gun2.currentMirror = gun1.currentMirror;
                    }
                    else
                    {
                        GoBack();
                        return;
                    }
                }
                // 赋值给此时的枪
                gun1.currentMirror = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().mirrorType;
                // gun1.currentMirror has just taken the dragged accessory's mirrorType, so the
                // icon is removed and the pack view is flagged.
                Destroy(this.gameObject);
                PackToLook.ToUpdate = true;
            }

           
            else
            {
                GoBack();
            }
        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "jing2"
            || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing2")
        {
            // The jing2 branch repeats the jing1 rules with gun1 and gun2 exchanged. This includes
            // the AllowedMaxMirror check on gun1 before a swap.
            if (gun2.AllowedMaxMirror >= ((GameObject)Resources.Load(objname)).GetComponent<SceneObjectPlay>().mirrortype
                && ((GameObject)Resources.Load(objname)).tag == "Pickuppeijian"
                && ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().position == 4)
            {
                if (commonParent.name != "jing2")
                {
                    gun1.currentMirror = 0;
                }
                // 如果是本枪的消音到另一把枪的配件上
                if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing2")
                {
                    if (gun1.AllowedMaxMirror >= ((GameObject)Resources.Load(eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname)).GetComponent<SceneObjectPlay>().mirrortype)
                    {
                        gun1.currentMirror = gun2.currentMirror;
                    }
                    else
                    {
                        GoBack();
                        return;
                    }
                }
                // 赋值给此时的枪
                gun2.currentMirror = ((GameObject)Resources.Load(objname)).GetComponent<Accessories_Base>().mirrorType;
                Destroy(this.gameObject);
                PackToLook.ToUpdate = true;
            }

            else
            {
                GoBack();
            }
        }
        else
        {
            // A drop on any object not named above returns the icon the same way GoBack does.
            this.transform.SetParent(commonParent);
            this.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        
    }
    /// <summary>
    /// Reparents the icon first, so that the tween to anchoredPosition (0,0) is measured inside the
    /// original slot. DOTween moves it there over 0.2 seconds.
    /// </summary>
    private void GoBack()
    {
        transform.SetParent(commonParent);
        this.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
        // Turning raycasts back on lets the icon be dragged again and lets other icons detect it
        // as a drop target.
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
