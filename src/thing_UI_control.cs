/*
 * Drag and drop for one item card in the player's pack UI. setUp fills the card and records its
 * key, source name and count. OnBeginDrag captures the WeaponGraphics for the first and second
 * weapon slots and lifts the card out of its cell, and OnDrag keeps it under the pointer. On
 * release, OnEndDrag reads what the pointer is over and does one of four things: swaps or moves
 * the card, passes the stack to CmdLoadGoods, fits the item to a weapon's attachment slot, or
 * calls GoBack. Fitting a part lowers its count in the pack dictionary by one, and when it
 * replaces an installed part it raises that part's count by one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
/// <summary>
/// The handlers rely on call order: OnBeginDrag must run first, because it sets commonParent, gun1
/// and gun2, which OnEndDrag and GoBack read.
/// </summary>
public class thing_UI_control : MonoBehaviour,IBeginDragHandler,IEndDragHandler,IDragHandler
{
    /// <summary>
    /// Icon image; setUp takes its sprite from PlayerUI.thingsUIDictionary, keyed by the item key.
    /// </summary>
    [SerializeField] Image img;
    [SerializeField] Text text_name, text_inf;
    /// <summary>
    /// setUp writes itemNum here as text; nothing else in this class updates it afterwards.
    /// </summary>
    [SerializeField] public Text text_num;
   /// <summary>
   /// objname is the key for the icon dictionary, for the pack's objDictionary and for
   /// Resources.Load; soursename is only passed on to CmdLoadGoods.
   /// </summary>
   [HideInInspector] public string objname,soursename;
    /// <summary>
    /// Stack size given to setUp; the whole amount is removed from the pack when the card is
    /// dropped on playerUI.
    /// </summary>
    int itemNum;
    /// <summary>
    /// Cell the card sat in before the drag; GoBack returns the card here, and the playerUI drop
    /// destroys it.
    /// </summary>
    Transform commonParent;


    /// <summary>
    /// Graphics of the first-slot weapon, set in OnBeginDrag and read by the kou1, woba1, tuo1 and
    /// jing1 drops.
    /// </summary>
    WeaponGraphics gun1;
    /// <summary>
    /// Graphics of the second-slot weapon, set in OnBeginDrag and read by the kou2, woba2, tuo2 and
    /// jing2 drops.
    /// </summary>
    WeaponGraphics gun2;
    /// <summary>
    /// Fills the card from the caller's values; tname must be a key of PlayerUI.thingsUIDictionary,
    /// or the indexer throws.
    /// </summary>
    public void setUp(string tname, string nickname,string soursename, int num, string inf,Color color)
    {
        objname = tname;
        this.soursename = soursename;
        // This lookup starts from this card, so the card must already sit under a PlayerUI when
        // setUp runs.
        img.sprite = GetComponentInParent<PlayerUI>().thingsUIDictionary[tname];
        text_name.text = nickname;
        itemNum = num;
        text_num.text = num+"";
        text_inf.text = inf;
        // Color is a struct, so only this local copy gets the half alpha before it tints the
        // card's own Image.
        color.a = 0.5f;
        GetComponent<Image>().color = color;
    }

        /// <summary>
        /// Works out which WeaponGraphics belongs to which pack slot. If a slot's pack entry is
        /// EMPTY, gun1 or gun2 is not assigned, so it keeps the value from an earlier drag or stays
        /// null.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
    {


       
        // When NumPlayerChoose is 1, gun1 comes from GetCurrentGraphics and gun2 from the first
        // child of backHolder[1].
        if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 1)
        {
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {
                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {

                // Assumes backHolder[1] has a child with WeaponGraphics whenever weapon_2 is not
                // EMPTY; GetChild(0) throws if it has no children.
                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();

            }
        }
        else if (GetComponentInParent<PlayerUI>().getWeaponManagerComponent().NumPlayerChoose == 2)
        {

            // When NumPlayerChoose is 2 the roles swap: gun2 comes from GetCurrentGraphics and
            // gun1 from the first child of backHolder[0].
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {
                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GetCurrentGraphics();
            }

            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {

                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[0].GetChild(0).GetComponent<WeaponGraphics>();

            }

        }
        else  
        {

            // Any other value, for example 0, takes both from the back holders: index 0 for gun1
            // and index 1 for gun2.
            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_1 != weaponLibrary.weaponname.EMPTY)
            {
                gun1 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[0].GetChild(0).GetComponent<WeaponGraphics>();
            }

            if (GetComponentInParent<PlayerUI>().getPackComponent().weapon_2 != weaponLibrary.weaponname.EMPTY)
            {

                gun2 = GetComponentInParent<PlayerUI>().getWeaponManagerComponent().backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();

            }

        }









        // Must be saved before the reparenting below, since it is the only record of the cell the
        // card came from.
        commonParent = transform.parent; //사진을 mouse를 따라가게 하기 위한 딸려있을 UI 오브젝트
        // Moving the card three levels up takes it out of its cell's layout so it can draw over
        // other cells; this needs at least three ancestors.
        transform.SetParent(transform.parent.parent.parent);
        // Puts the card's pivot on the pointer at once, before the first OnDrag arrives.
        transform.position = eventData.position;
        // With the card ignoring raycasts, pointerCurrentRaycast in OnEndDrag reports the object
        // under the card instead of the card itself.
        GetComponent<CanvasGroup>().blocksRaycasts = false; //마우스 명령 무시 / 드랍했을때 바닥에 만드는것을 방지
    }
    /// <summary>
    /// Sets the position straight from the pointer with no offset, so the pivot stays under the
    /// pointer for the whole drag.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        transform.position=eventData.position;
    }
    /// <summary>
    /// Branches on the name of the object under the pointer, in this order: nothing, bg,
    /// grid(Clone), playerUI, then the eight attachment slots. A slot matches when either the hit
    /// object or its parent has the slot's name. A parent match means the pointer is on an
    /// installed part's icon, and that icon's peijian_UI_Control names the part being replaced.
    /// Every branch returns, and any target not matched reaches GoBack at the end.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        // With no UI object under the pointer, the card goes back.
        if (eventData.pointerCurrentRaycast.gameObject == null)
        {
            GoBack();
            return;
        }
        // Dropping on a bg swaps places: this card moves into the bg's parent, and the bg object
        // moves into this card's old cell.
        if(eventData.pointerCurrentRaycast .gameObject.name== "bg")
        {
            transform.SetParent(eventData.pointerCurrentRaycast.gameObject.transform.parent);
            // DOAnchorPos eases the anchored position to the cell's centre over 0.2 seconds
            // instead of snapping.
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);

            eventData.pointerCurrentRaycast.gameObject.transform.SetParent(commonParent);
            eventData.pointerCurrentRaycast.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            // Only this card needs its raycasts restored; the bg object never had them turned off.
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            return;
        }
        // An empty grid cell takes the card directly, and the old cell is left empty.
        if (eventData.pointerCurrentRaycast.gameObject.name == "grid(Clone)")
        {
            transform.SetParent(eventData.pointerCurrentRaycast.gameObject.transform);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            return;
        }
        // Passes soursename and the full count to CmdLoadGoods and removes that count from the
        // pack; for example, a stack of 30 takes an entry of 30 down to 0.
        if (eventData.pointerCurrentRaycast.gameObject.name == "playerUI")
        {
            GetComponentInParent<PlayerUI>().getWeaponManagerComponent().CmdLoadGoods(soursename,itemNum);
            GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname] -= itemNum;
            // The old cell is destroyed on its own because the card was moved out of it in
            // OnBeginDrag.
            Destroy(commonParent.gameObject);
            Destroy(gameObject);
            return;
        }
        // Front slot of the first weapon. The part's prefab must carry the tag Pickuppeijian and
        // have Accessories_Base.position 1, and gun1 must allow it through CanUseQian; failing any
        // of these sends the card back.
        if (eventData.pointerCurrentRaycast.gameObject.name == "kou1" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name== "kou1")
        {
            if(!(gun1.CanUseQian) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 1)

            {
                GoBack();
                return;
            }


            // A part with onlyWeapon set fits only a weapon whose PickUpObj.weaponname equals it.
            // A part that passes the slot check but fails this match falls through to GoBack
            // below.
            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    // kou_type 1 or 2 is copied into hasxiaoyanORxiaoyin; any other value leaves
                    // that field unchanged, but the item is still used up.
                    if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 1)
                    {
                        gun1.hasxiaoyanORxiaoyin = 1;
                    }
                    else if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 2)
                    {
                        gun1.hasxiaoyanORxiaoyin = 2;

                    }
                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run and GetComponentInParent still finds the PlayerUI.
                    Destroy(gameObject);
                    // One item is used up; for example, a count of 3 becomes 2.
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    // When the drop landed on an installed part's icon, that part goes back to the
                    // pack; for example, its count goes from 0 to 1.
                    if(eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    // Every successful fit ends by setting this static flag, after the pack counts
                    // have changed.
                    PackToLook.ToUpdate=true;
                    return;
                }
                
            }
            else
            {
                // With no weapon restriction, the part matches by type: Accessories_Base.typeName
                // must equal the weapon's PickUpObj.thingsName.
                if(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 1)
                    {
                        gun1.hasxiaoyanORxiaoyin = 1;
                    }
                    else if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 2)
                    {
                        gun1.hasxiaoyanORxiaoyin = 2;

                    }


                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }


            // Reached when the part suits the slot but matches the weapon neither by name nor by
            // type.
            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "kou2" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
        {
            // Same rules as kou1, checked against gun2 and its CanUseQian.
            if ((!gun2.CanUseQian) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 1)

            {
                GoBack();
                return;
            }

            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 1)
                    {
                        gun2.hasxiaoyanORxiaoyin = 1;
                    }
                    else if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 2)
                    {
                        gun2.hasxiaoyanORxiaoyin = 2;

                    }
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    // The replaced part is credited back only when the hit object's parent is
                    // kou2, not when the empty slot itself was hit.
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }

            }
            else
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 1)
                    {
                        gun2.hasxiaoyanORxiaoyin = 1;
                    }
                    else if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().kou_type == 2)
                    {
                        gun2.hasxiaoyanORxiaoyin = 2;

                    }


                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "kou2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }




            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "woba1" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
        {
            // Middle slots take parts with position 2 and need CanUseZhong; the part's
            // Accessories_Base becomes currentAccessoriesZhong and replaces any earlier one.
            if ((!(gun1.CanUseZhong)) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 2)

            {
                GoBack();
                return;
            }
            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    // The stored component belongs to the prefab returned by Resources.Load, not
                    // to an instance in the scene.
                    gun1.currentAccessoriesZhong=(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }

            }
            else
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    gun1.currentAccessoriesZhong = (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }
            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "woba2" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
        {
             // Same rules as woba1, checked against gun2.
             if ((!(gun2.CanUseZhong)) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 2)

            {
                GoBack();
                return;
            }

            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    gun2.currentAccessoriesZhong=(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }

            }
            else
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    gun2.currentAccessoriesZhong = (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "woba2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }
            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "tuo1" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
        {
             // Rear slots take parts with position 3, need CanUseHou, and set
             // currentAccessoriesHou.
             if ((!(gun1.CanUseHou)) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 3)

            {
                GoBack();
                return;
            }

            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun1.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    gun1.currentAccessoriesHou=(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }

            }
            else
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun1.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    gun1.currentAccessoriesHou = (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo1")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }
            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "tuo2" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
        {
             // Same rules as tuo1, checked against gun2.
             if ((!(gun2.CanUseHou)) || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 3)

            {
                GoBack();
                return;
            }

            if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon != weaponLibrary.weaponname.EMPTY)
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().onlyWeapon == gun2.pickUpObj.GetComponent<PickUpObj>().weaponname)
                {
                    gun2.currentAccessoriesHou=(Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }

            }
            else
            {
                if (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().typeName == gun2.pickUpObj.GetComponent<PickUpObj>().thingsName)
                {
                    gun2.currentAccessoriesHou = (Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>());
                    Destroy(gameObject);
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                    if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "tuo2")
                    {
                        GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                    }
                    PackToLook.ToUpdate = true;
                    return;
                }
            }
            GoBack();
            return;

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "jing1" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing1")
        {
            
            // Scope slots skip the weapon-match step. The part needs position 4 and a
            // SceneObjectPlay.mirrortype no greater than AllowedMaxMirror; for example, with a
            // limit of 4, a type 4 fits and a type 8 goes back.
            if(gun1.AllowedMaxMirror < Resources.Load<GameObject>(objname).GetComponent<SceneObjectPlay>().mirrortype || Resources.Load<GameObject>(objname).tag != "Pickuppeijian" || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 4)
        
            {
                GoBack();
                return;
            }
            else
            {
                // Only the mirror type number is stored on the weapon, not the part's component.
                gun1.currentMirror=(Resources.Load<GameObject>(objname).GetComponent<SceneObjectPlay>().mirrortype);
                Destroy(gameObject);
                GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing1")
                {
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                }
                PackToLook.ToUpdate = true;
                return;
            }

        }
        else if (eventData.pointerCurrentRaycast.gameObject.name == "jing2" || eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing2")
        {
            

            // Same test as jing1, checked against gun2's AllowedMaxMirror.
            if ( gun2.AllowedMaxMirror < Resources.Load<GameObject>(objname).GetComponent<SceneObjectPlay>().mirrortype || Resources.Load<GameObject>(objname).tag != "Pickuppeijian"  || Resources.Load<GameObject>(objname).GetComponent<Accessories_Base>().position != 4)
            {
                GoBack();
                return;
            }
            else
            {
                gun2.currentMirror=(Resources.Load<GameObject>(objname).GetComponent<SceneObjectPlay>().mirrortype);
                Destroy(gameObject);
                GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[objname]--;
                if (eventData.pointerCurrentRaycast.gameObject.transform.parent.name == "jing2")
                {
                    GetComponentInParent<PlayerUI>().getPackComponent().objDictionary[eventData.pointerCurrentRaycast.gameObject.GetComponent<peijian_UI_Control>().objname]++;
                }
                PackToLook.ToUpdate = true;
                return;
            }
        }





            // Any target whose name is not listed above sends the card back.
            GoBack();
       
    }
    /// <summary>
    /// Reverses OnBeginDrag: puts the card back in commonParent, eases it to the cell's centre over
    /// 0.2 seconds, and turns raycasts back on so it can be dragged again.
    /// </summary>
    void GoBack()
    {
        transform.SetParent(commonParent);
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
  
    
}
