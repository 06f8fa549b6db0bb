/*
 * Handles a networked player's weapons. The owner's Update reads number keys, Q, G and the scroll
 * wheel, and turns them into Photon RPCs sent to every client and buffered, so every copy of the
 * player moves the same objects between one hand holder and two back holders. One playerWeapon
 * object is overwritten with the stats of whichever gun is taken into hand. Its bullet count is
 * copied onto the gun's WeaponGraphics when that gun goes to the back. Gun switches wait 0.7
 * seconds in a coroutine that sets isSwitching, reloads run in a coroutine that sets isReloading,
 * and a switch from the keys cannot start while either flag is set. Grenades and picked-up guns
 * are instantiated from Resources by name, and only hasGun is also streamed through
 * OnPhotonSerializeView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponManager : Photon.PunBehaviour, IPunObservable
{
    /// <summary>
    /// Layer given to the held gun in first-person view, and to a newly changed gun on the owner's
    /// client.
    /// </summary>
    [SerializeField]
    private string weaponLayerName = "Weapon";
    [HideInInspector]
    public bool hasGun=false;
    /// <summary>
    /// Set true when a grenade object is put in the hand, and false when the grenade list is empty
    /// or the hand object is destroyed.
    /// </summary>
    public bool hasGrenade;
    [HideInInspector]
    public Transform weaponHolder;
    /// <summary>
    /// Two back slots: index 0 belongs to choice 1 and index 1 to choice 2. UISwitchWeapon swaps
    /// the two entries.
    /// </summary>
    [HideInInspector]
    public List<Transform> backHolder = new List<Transform>();

    /// <summary>
    /// Start assigns this object to currentWeapon, and every gun switch then rewrites its fields
    /// instead of replacing it.
    /// </summary>
    [SerializeField]
    private playerWeapon primaryWeapon;

    private playerWeapon currentWeapon;
    /// <summary>
    /// WeaponGraphics of the gun last taken into hand. It stays set after that gun is stowed or a
    /// grenade is taken, and Reload_coroutine reads its reloadTime.
    /// </summary>
    private WeaponGraphics currentGraphics;
    [HideInInspector]
    public bool isReloading = false;
    [HideInInspector]
    public backPack pack;
    [HideInInspector]
    public PlayerUI playerUI;
    [HideInInspector]
    public playerShoot playershoot;

    /// <summary>
    /// Index into grenadeList. Update pulls it back into range every frame after the list is
    /// rebuilt.
    /// </summary>
    private int currentGrenade = 0;
    private int currentMedicine = 0;
    /// <summary>
    /// Rebuilt every frame from the backpack, so it holds only grenade types the pack currently
    /// has.
    /// </summary>
    private List<string> grenadeList =new List<string>();
    private List<string> medicineList = new List<string>();


    /// <summary>
    /// Choices 1 and 2 map to backHolder[choice - 1]. The RPC handlers set it on every client, so
    /// all copies agree which back slot a stowed gun returns to.
    /// </summary>
    public int NumPlayerChoose = 1; //1-主武器 2-副武器 3-手雷 4-医疗

    /// <summary>
    /// True during the 0.7 second wait of a switch coroutine. While it is set, Update starts no
    /// further switch.
    /// </summary>
    public bool isSwitching = false;


    // Use this for initialization
    void Start()
    {
        // From here on, currentWeapon and primaryWeapon are the same object, so changes through
        // either are seen by both.
        currentWeapon = primaryWeapon;
        pack = GetComponentInChildren<backPack>();
        playershoot = GetComponent<playerShoot>();

        // All holder transforms come from the optionsReturn component on the first child of the
        // first child, so the player prefab must keep that hierarchy order.
        weaponHolder = transform.GetChild(0).GetChild(0).GetComponent<optionsReturn>().weaponHolder.transform;
        backHolder.Add(transform.GetChild(0).GetChild(0).GetComponent<optionsReturn>().backOne.transform);
        backHolder.Add(transform.GetChild(0).GetChild(0).GetComponent<optionsReturn>().backTwo.transform);

        // playerUI is fetched only for the owner. Update returns early on other copies, so only
        // the owner reads it.
        if (photonView.isMine)
        {
            playerUI = GetComponent<playerSetup>().playerUIinstance.GetComponent<PlayerUI>();
        }
    }

    public playerWeapon GetCurrentWeapon()
    {
        // Returns the shared playerWeapon, whose fields describe the gun last taken into hand.
        return currentWeapon;
    }
    public WeaponGraphics GetCurrentGraphics()
    {
        return currentGraphics;
    }
    public string GetCurrentGrenade()
    {
        // Returns null when the pack has no grenade types; otherwise returns the resource name at
        // the current index.
        if (grenadeList.Count != 0)
        {
            return grenadeList[currentGrenade];
        }
        return null;
    }
    public string GetCurrentBullet()
    {
        // Precondition: a gun has been taken into hand at least once, since currentGraphics starts
        // unset.
        return currentGraphics.bulletName;
    }
    void Update()
    {
        // Only the owner turns input into actions; other copies change only through the RPC
        // handlers below.
        if (photonView.isMine == false)
        {
            return;
        }
        // Every weapon key first ends aiming, so the scope state never carries over to the next
        // item.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            //SwicthToOne
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }
            // With slot 2 in hand, key 1 swaps: SwitchWeapon(0, 1, true) takes the gun from back
            // slot 0, hangs the held gun on back slot 1, and sets NumPlayerChoose to 1.
            if (NumPlayerChoose == 2)
            {
                if (backHolder[0].childCount != 0)
                {
                    if(isReloading==false&& isSwitching==false)
                    {
                        switchIenum=StartCoroutine(SwitchWeapon(0, 1, true));
                    }
                }
            }else if (NumPlayerChoose == 1)
            {
                // With slot 1 already chosen, key 1 acts only when the hand is empty, which
                // happens after Q stowed the gun. The RPC then has nothing to stow and just takes
                // the gun back.
                if (backHolder[0].childCount != 0)
                {
                    if (weaponHolder.childCount == 0)
                    {
                        if (isReloading == false && isSwitching == false)
                        {
                            switchIenum = StartCoroutine(SwitchWeapon(0, 1, true));
                        }
                    }
                }
            }else if(NumPlayerChoose == 3 || NumPlayerChoose == 4)
            {
                // From a grenade or medicine, SwitchToWeapon destroys the hand object instead of
                // stowing it, then takes the gun from back slot 0.
                if (backHolder[0].childCount != 0)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        switchIenum = StartCoroutine(SwitchToWeapon(0));
                    }
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }
            // Mirrors the key 1 logic for slot 2: swapping from slot 1 uses SwitchWeapon(1, 0,
            // true), and the held slot 1 gun goes to back slot 0.
            if (NumPlayerChoose == 1)
            {
                if (backHolder[1].childCount != 0)
                {
                    if (isReloading == false&&isSwitching==false)
                    {
                        switchIenum=StartCoroutine(SwitchWeapon(1, 0, true));
                    }
                }
            }
            else if (NumPlayerChoose == 2)
            {
                if (backHolder[1].childCount != 0)
                {
                    if (weaponHolder.childCount == 0)
                    {
                        if (isReloading == false && isSwitching == false)
                        {
                            switchIenum = StartCoroutine(SwitchWeapon(1, 0, true));
                        }
                    }
                }
            }
            else if (NumPlayerChoose == 3 || NumPlayerChoose == 4)
            {
                if (backHolder[1].childCount != 0)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        switchIenum = StartCoroutine(SwitchToWeapon(1));
                    }
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }

            // Each pack key is loaded from Resources. Only prefabs tagged "boom" with a nonzero
            // count are treated as grenade types.
            foreach (KeyValuePair<string, int> pair in pack.objDictionary)
            {
                if ((Resources.Load(pair.Key) as GameObject).tag == "boom"  && pair.Value != 0)
                {
                    grenadeList.Add(pair.Key);
                }
            }
           
            if (grenadeList.Count == 0)
            {
                hasGrenade = false;
            }
            else
            {
                // From a gun, SwitchToOther hangs the gun on its own slot (NumPlayerChoose - 1)
                // and puts the current grenade in hand with choice 3. From medicine (4), the swap
                // is sent at once without the 0.7 second wait. Key 3 while already on 3 does
                // nothing.
                if (NumPlayerChoose == 1|| NumPlayerChoose == 2)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        switchIenum = StartCoroutine(SwitchToOther(NumPlayerChoose - 1, grenadeList[currentGrenade], 3));
                    }
                }
                else if (NumPlayerChoose == 4)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        SwitchOther(grenadeList[currentGrenade], 3, true);
                    }
                }

            }

        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            // Key 4 only ends aiming; no switch is sent from here.
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }
            // Q with a gun sends SwitchWeapon with ifTaken false. The first argument is then
            // ignored, and the held gun goes to back slot NumPlayerChoose - 1, so key 1 or 2 can
            // later take it back.
            if (NumPlayerChoose == 1 || NumPlayerChoose == 2)
            {
                if (weaponHolder.childCount != 0)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        switchIenum = StartCoroutine(SwitchWeapon(0, NumPlayerChoose - 1, false));
                    }
                }
            }
            else if(NumPlayerChoose == 3 || NumPlayerChoose == 4)
            {
                if (weaponHolder.childCount != 0)
                {
                    if (isReloading == false && isSwitching == false)
                    {
                        // 4 keeps both guns on the back with empty hands, so 1, 2 or 3 takes one
                        // out again and no grenade is taken back by itself.
                        SwitchOther("0", 4, false);
                    }
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            if (GetComponent<playerController>().isAimming == true)
            {
                GetComponent<playerController>().isAimming = false;
            }

            // G drops only when a gun slot is chosen, passing back slot index 0 or 1. GiveupWeapon
            // then decides whether the hand or the back holds it.
            if (NumPlayerChoose == 1 || NumPlayerChoose == 2)
             {
                GiveupWeapon(NumPlayerChoose - 1);
             }
        }

        // Rebuilt every frame, so types used up or newly collected show at once. For example, pack
        // counts {A: 2, B: 0, C: 1} with A and C tagged "boom" give [A, C].
        grenadeList.Clear();

            // Uses Value > 0, so a type whose count has reached zero drops out of the list.
            foreach (KeyValuePair<string, int> pair in pack.objDictionary)
            {
                if ((Resources.Load(pair.Key) as GameObject).tag == "boom" &&  pair.Value > 0)
                {
                    grenadeList.Add(pair.Key);
                }
            }
        // The list shrinks when the last of a type is used, so the choice goes back to the first.
        if (currentGrenade > grenadeList.Count - 1)
        {
            currentGrenade = 0;
        }

        // Scrolling down on choice 3 moves to the next type with wrap-around; with 3 types at
        // index 2, it goes to 3, which exceeds 2 and resets to 0. Each step replaces the hand
        // object through SwitchOther.
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && NumPlayerChoose == 3)
        {
            if (grenadeList.Count == 0)
            {
                hasGrenade = false;
            }
            else
            {
                currentGrenade++;
                if (currentGrenade > grenadeList.Count - 1)
                {
                    currentGrenade = 0;
                }
                SwitchOther(grenadeList[currentGrenade], 3,true);
            }
        }
        // Scrolling up wraps the other way; from index 0 with 3 types, -1 becomes 2.
        if (Input.GetAxis("Mouse ScrollWheel") > 0 && NumPlayerChoose == 3)
        {
            if (grenadeList.Count == 0)
            {
                hasGrenade = false;
            }
            else
            {
                currentGrenade--;
                if (currentGrenade < 0)
                {
                    currentGrenade = grenadeList.Count - 1;
                }
                SwitchOther(grenadeList[currentGrenade], 3, true);
            }
        }

        if (NumPlayerChoose == 3)
        {
            // Returning here when no grenades are left also skips the layer and mirror updates for
            // that frame.
            if(grenadeList.Count==0)
            {
                hasGrenade = false;
                return;
            }
            //更改图片
            playerUI.SetGrenadeImg(grenadeList[currentGrenade]);
            // On choice 3 with an empty hand, a new object of the current grenade type is put into
            // the hand.
            if (weaponHolder.childCount == 0)
            {
                SwitchOther(grenadeList[currentGrenade], 3, true);
            }
        }
        //更改武器图层
        if (hasGun == true)
        {
            // Runs every frame, so toggling the view moves the held gun at once between the
            // "LocalPlayer" layer and weaponLayerName.
            if (GetComponent<playerMoter>().isThirdPerson == true)
            {
                Util.SetLayerRecursively(weaponHolder.GetChild(0).gameObject, LayerMask.NameToLayer("LocalPlayer"));

            }
            else
            {
                Util.SetLayerRecursively(weaponHolder.GetChild(0).gameObject, LayerMask.NameToLayer(weaponLayerName));

            }
        }

        // Runs after all input so the sight check sees the gun that is now in hand.
        SetMirrorPart();

    }
    /// <summary>
    /// Sets isSwitching for the wait and clears it just before the RPC. AllBuffered runs the
    /// handler on every client, including this one, and replays it for players who join later.
    /// </summary>
    public IEnumerator SwitchWeapon(int pos,int newpos,bool ifTaken)
    {
        isSwitching = true;
        yield return new WaitForSeconds(0.7f);
        isSwitching = false;
        GetComponent<PhotonView>().RPC("RpcSwitchWeapon", PhotonTargets.AllBuffered, new object[] { pos, newpos, ifTaken });
    }
    /// <summary>
    /// Same wait and flag as SwitchWeapon; it ends in RpcSwitchToOther, which hangs the held gun on
    /// back slot newpos and puts the named item in hand.
    /// </summary>
    public IEnumerator SwitchToOther(int newpos,string name,int num)
    {
        isSwitching = true;
        yield return new WaitForSeconds(0.7f);
        isSwitching = false;
        GetComponent<PhotonView>().RPC("RpcSwitchToOther", PhotonTargets.AllBuffered, new object[] { newpos, name, num });
    }
    /// <summary>
    /// Same wait and flag; it ends in RpcSwitchToWeapon, taking the gun from back slot pos.
    /// </summary>
    public IEnumerator SwitchToWeapon(int pos)
    {
        isSwitching = true;
        yield return new WaitForSeconds(0.7f);
        isSwitching = false;
        GetComponent<PhotonView>().RPC("RpcSwitchToWeapon", PhotonTargets.AllBuffered, new object[] { pos });
    }
    
    /// <summary>
    /// Sends its RPC with no wait and without setting isSwitching, so scroll and grenade refills
    /// are not delayed.
    /// </summary>
    public void SwitchOther(string name,int num,bool ifTaken)
    {
        GetComponent<PhotonView>().RPC("RpcSwitchOther", PhotonTargets.AllBuffered, new object[] {name,num,ifTaken});
    }


    /// <summary>
    /// Runs on every client. With ifTaken, it moves the back gun at pos into the hand and hangs any
    /// held gun on newpos; without it, it only hangs the held gun on newpos.
    /// </summary>
    [PunRPC]
    public void RpcSwitchWeapon(int pos, int newpos,bool ifTaken)
    {
        if (ifTaken == true)
        {
            // Precondition: backHolder[pos] has a child; Update checks childCount before starting
            // the switch.
            GameObject newweapon = backHolder[pos].GetChild(0).gameObject;
            if (weaponHolder.childCount != 0)
            {
                GameObject oldweapon = weaponHolder.GetChild(0).gameObject;
                oldweapon.transform.SetParent(backHolder[newpos]);
                oldweapon.transform.localPosition = Vector3.zero;
                oldweapon.transform.localRotation = Quaternion.identity;
                // Keeps the held gun's ammo on its own graphics. For example, gun A at 12 bullets
                // goes to the back with currentHaveBullets 12, and taking A back later restores
                // currentWeapon.bullets to 12.
                oldweapon.GetComponent<WeaponGraphics>().currentHaveBullets = currentWeapon.bullets;
                hasGun = false;
            }

            //holding a new graphics
            newweapon.transform.SetParent(weaponHolder);
            newweapon.transform.localPosition = Vector3.zero;
            newweapon.transform.rotation = weaponHolder.rotation;

            // Every stat is copied from the graphics into the shared playerWeapon, so code reading
            // GetCurrentWeapon sees the new gun.
            currentGraphics = newweapon.GetComponent<WeaponGraphics>();
            //UpDate currentWeapon data
            currentWeapon.name = currentGraphics.gunname;

            currentWeapon.damage = currentGraphics.damage;
            currentWeapon.range = currentGraphics.range;

            currentWeapon.maxBullets = currentGraphics.maxBullets;
            currentWeapon.reloadTime = currentGraphics.reloadTime;
            currentWeapon.fairRate = currentGraphics.fairRate;

            currentWeapon.objname = currentGraphics.pickUpObj.GetComponent<PickUpObj>().weaponname;
            currentWeapon.bulletName = currentGraphics.bulletName;
         
            // The saved ammo count or the prefab's value for a gun never held before.
            currentWeapon.bullets = currentGraphics.currentHaveBullets;

            // Converts the back slot index back into a choice: pos 0 becomes 1 and pos 1 becomes
            // 2.
            NumPlayerChoose = pos + 1;

            hasGun = true;
            //武器镜头后座，应该改变数值
            playershoot.SetShakeData();

        }
        else
        {
            // Stow path used by Q: the hand is emptied, but NumPlayerChoose keeps the slot number.
            if (weaponHolder.childCount != 0)
            {
                //把武器从手里放到背上
                GameObject oldweapon = weaponHolder.GetChild(0).gameObject;
                oldweapon.transform.SetParent(backHolder[newpos]);
                oldweapon.transform.localPosition = Vector3.zero;
                oldweapon.transform.localRotation = Quaternion.identity;
                oldweapon.GetComponent<WeaponGraphics>().currentHaveBullets = currentWeapon.bullets;
                hasGun = false;

            }
        }
    }

    /// <summary>
    /// The held gun's ammo is saved as in RpcSwitchWeapon before the named item is instantiated as
    /// a child of the hand.
    /// </summary>
    [PunRPC]
    public void RpcSwitchToOther(int newpos, string name, int num)
    {
        //把武器从手里放到背上
        if (weaponHolder.childCount != 0)
        {
            GameObject oldweapon = weaponHolder.GetChild(0).gameObject;
            oldweapon.transform.SetParent(backHolder[newpos]);
            oldweapon.transform.localPosition = Vector3.zero;
            oldweapon.transform.localRotation = Quaternion.identity;
            oldweapon.GetComponent<WeaponGraphics>().currentHaveBullets = currentWeapon.bullets;

        }
        // The item exists only as this instantiated copy, which is why later switches destroy it
        // instead of stowing it.
        GameObject newweapon = Instantiate(Resources.Load(name) as GameObject, weaponHolder);
        NumPlayerChoose = num;
        hasGrenade = true;
        hasGun = false;

    }
    /// <summary>
    /// Unlike RpcSwitchWeapon, the hand object is destroyed, because from choices 3 and 4 it is a
    /// grenade or medicine copy, not a gun owning a slot.
    /// </summary>
    [PunRPC]
    public void RpcSwitchToWeapon(int pos)
    {
        GameObject newweapon = backHolder[pos].GetChild(0).gameObject;
        if (weaponHolder.childCount != 0)
        {
            // Destroy takes effect at the end of the frame, so the old object is still a child
            // while the new gun is parented below it.
            Destroy(weaponHolder.GetChild(0).gameObject);
        }

        //holding a new graphics
        newweapon.transform.SetParent(weaponHolder);
        newweapon.transform.localPosition = Vector3.zero;
        newweapon.transform.rotation = weaponHolder.rotation;

        currentGraphics = newweapon.GetComponent<WeaponGraphics>();
        //UpDate currentWeapon data
        currentWeapon.name = currentGraphics.gunname;

        currentWeapon.damage = currentGraphics.damage;
        currentWeapon.range = currentGraphics.range;

        currentWeapon.maxBullets = currentGraphics.maxBullets;
        currentWeapon.reloadTime = currentGraphics.reloadTime;
        currentWeapon.fairRate = currentGraphics.fairRate;

        currentWeapon.objname = currentGraphics.pickUpObj.GetComponent<PickUpObj>().weaponname;
        currentWeapon.bulletName = currentGraphics.bulletName;

        currentWeapon.bullets = currentGraphics.currentHaveBullets;

        NumPlayerChoose = pos + 1;

        hasGrenade = false;
        hasGun = true;
        playershoot.SetShakeData();

    }
    /// <summary>
    /// Destroys whatever is in hand and sets the choice to num. Only when ifTaken is true does it
    /// instantiate the named item.
    /// </summary>
    [PunRPC]
    public void RpcSwitchOther(string name,int num,bool ifTaken)
    {

        if (weaponHolder.childCount != 0)
        {
            Destroy(weaponHolder.GetChild(0).gameObject);
            hasGrenade = false;
        }
        NumPlayerChoose = num;
        // With ifTaken false the hand stays empty, which Q uses with choice 4 and the name "0".
        if (ifTaken == true)
        {
            GameObject newweapon = Instantiate(Resources.Load(name) as GameObject, weaponHolder);
            hasGrenade = true;
        }
    }

    /// <summary>
    /// Swaps the two back transforms and flips choice 1 and 2, so the choice still points at the
    /// same holder. For example, on choice 1 with gun A on backHolder[0], after the swap A's holder
    /// is index 1 and the choice is 2. It sends no RPC.
    /// </summary>
    public void UISwitchWeapon()
    {
        Transform bchange = backHolder[0];
        backHolder[0] = backHolder[1];
        backHolder[1] = bchange;

        if (NumPlayerChoose == 1)
        {
            NumPlayerChoose = 2;
        }else if (NumPlayerChoose == 2)
        {
            NumPlayerChoose = 1;
        }

    }

    //替换武器操作，
    public void ChangeWeapon(weaponLibrary.weaponname name)
    { 

        //手上有了 把武器放之后 装上现在的
        if (NumPlayerChoose == 1)
        {
            // Places a new gun by name. When the chosen slot is empty, the gun goes into the hand.
            // When the chosen slot is full, the gun goes to the other back slot if that is free.
            // When both slots are full, it replaces the chosen one, which is dropped.
            if (pack.weapon_1 == weaponLibrary.weaponname.EMPTY)
            {
                pack.weapon_1 = name;
                CmdchangeWeapon(weaponLibrary.instance.GetCurrentobj(name).name);
            }
            else
            {
                if (pack.weapon_2 == weaponLibrary.weaponname.EMPTY)
                {
                    pack.weapon_2 = name;
                    CmdEquipWeapon(weaponLibrary.instance.GetCurrentobj(name).name, 1);
                }
                else
                {
                    // Both slots full on choice 1: RpcChangeWeapon drops the held gun as a pickup
                    // and puts the new one in hand.
                    pack.weapon_1 = name;//交换数据
                    CmdchangeWeapon(weaponLibrary.instance.GetCurrentobj(name).name);
                }
            }
        }
        else
        {
            // Choice 2 follows the same order as choice 1, with the slots exchanged.
            if (NumPlayerChoose == 2)
            {
                if (pack.weapon_2 == weaponLibrary.weaponname.EMPTY)
                {
                    pack.weapon_2 = name;
                    CmdchangeWeapon(weaponLibrary.instance.GetCurrentobj(name).name);

                }
                else
                {
                    if (pack.weapon_1 == weaponLibrary.weaponname.EMPTY)
                    {

                        pack.weapon_1 = name;
                        CmdEquipWeapon(weaponLibrary.instance.GetCurrentobj(name).name, 0);
                    }
                    else
                    {
                        pack.weapon_2 = name;
                        CmdchangeWeapon(weaponLibrary.instance.GetCurrentobj(name).name);
                    }
                }
            }
            else
            {
                // On grenade or medicine nothing goes to the hand; the new gun is hung on the
                // first free back slot.
                if (pack.weapon_1 == weaponLibrary.weaponname.EMPTY)
                {
                    pack.weapon_1 = name;
                    CmdEquipWeapon(weaponLibrary.instance.GetCurrentobj(name).name, 0);
                }
                else
                {
                    if (pack.weapon_2 == weaponLibrary.weaponname.EMPTY)
                    {
                        pack.weapon_2 = name;
                        CmdEquipWeapon(weaponLibrary.instance.GetCurrentobj(name).name, 1);

                    }
                    else
                    {
                        // Both slots full and no gun chosen: slot 1 is dropped before the new gun
                        // is hung on back slot 0, and the drop RPC is sent first.
                        GiveupWeapon(0);
                        pack.weapon_1 = name;
                        CmdEquipWeapon(weaponLibrary.instance.GetCurrentobj(name).name, 0);

                    }
                }
            }
        }


    }
    //装备到后面
    void CmdEquipWeapon(string weapon, int pos)
    {
        // Sent AllBuffered so each client, including late joiners, creates the gun on the same
        // back slot.
        GetComponent<PhotonView>().RPC("RpcEquipWeapon", PhotonTargets.AllBuffered, new object[] { weapon, pos });
    }

    [PunRPC]
    public void RpcEquipWeapon(string _weapon, int pos)
    {
        // The gun is only placed on the back; currentWeapon and hasGun change later, when
        // RpcSwitchWeapon takes it into hand.
        GameObject newweapon = Instantiate(Resources.Load(_weapon) as GameObject, backHolder[pos].position, backHolder[pos].rotation);
        newweapon.transform.SetParent(backHolder[pos]);
        newweapon.transform.localPosition = Vector3.zero;
        newweapon.transform.rotation = backHolder[pos].rotation;

    }

    //get a new weapon
    void CmdchangeWeapon(string weapon)
    {
        //push it to the display
        //destroy old graphics, and display a new graphics
        GetComponent<PhotonView>().RPC("RpcChangeWeapon", PhotonTargets.AllBuffered, new object[] { weapon });
    }

    /// <summary>
    /// Runs on every client; it replaces the gun of the chosen slot, whether that gun is in hand or
    /// was stowed on the back, with the named prefab in hand.
    /// </summary>
    [PunRPC]
    public void RpcChangeWeapon(string _weapon)
    {
        // The held gun is turned into a pickup through gameManager.InsObj, using its pickUpObj
        // name at the hand position, before it is destroyed.
        if (weaponHolder.childCount != 0)
        {
            gameManager.instance.InsObj(weaponHolder.GetChild(0).gameObject.GetComponent<WeaponGraphics>().pickUpObj.name, weaponHolder.position, weaponHolder.rotation, 0, 1);
            Destroy(weaponHolder.GetChild(0).gameObject);
        }
        // A gun put away with Q still holds its slot on the back, so that is the one replaced.
        else if (backHolder[NumPlayerChoose - 1].childCount != 0)
        {
            gameManager.instance.InsObj(backHolder[NumPlayerChoose - 1].GetChild(0).gameObject.GetComponent<WeaponGraphics>().pickUpObj.name, weaponHolder.position, weaponHolder.rotation, 0, 1);
            Destroy(backHolder[NumPlayerChoose - 1].GetChild(0).gameObject);
        }

        GameObject newweapon = Instantiate(Resources.Load(_weapon) as GameObject, weaponHolder.position, weaponHolder.rotation);
        newweapon.transform.SetParent(weaponHolder);
        newweapon.transform.localPosition = Vector3.zero;
        newweapon.transform.rotation = weaponHolder.rotation;

        currentGraphics = newweapon.GetComponent<WeaponGraphics>();

        // When the prefab has no WeaponGraphics, the error is logged and currentWeapon keeps its
        // previous stats, while hasGun is still set true below.
        if (currentGraphics == null)
        {
            Debug.LogError("No WeaponGraphics component on the weapon obj:" + newweapon.name);
        }
        else
        {
            //UpDate currentWeapon data
            currentWeapon.name = currentGraphics.gunname;

            currentWeapon.damage = currentGraphics.damage;
            currentWeapon.range = currentGraphics.range;

            currentWeapon.maxBullets = currentGraphics.maxBullets;
            currentWeapon.reloadTime = currentGraphics.reloadTime;
            currentWeapon.fairRate = currentGraphics.fairRate;

            currentWeapon.objname = currentGraphics.pickUpObj.GetComponent<PickUpObj>().weaponname;
            currentWeapon.bulletName = currentGraphics.bulletName;

            currentWeapon.bullets = currentGraphics.currentHaveBullets;
        }

        //Finish our graphics layer
        if (photonView.isMine)
        {
            // The owner's copy goes on the weapon layer; remote copies go on layer 0, the default
            // layer.
            Util.SetLayerRecursively(newweapon, LayerMask.NameToLayer(weaponLayerName));
        }
        else
        {
            newweapon.layer = 0;
        }

        hasGun = true;
        //武器后座 数值改变
        playershoot.SetShakeData();

    }
    //丢掉武器
    public void GiveupWeapon(int pos)
    {
        //pos-0 1   
        GetComponent<PhotonView>().RPC("RpcGiveupWeapon", PhotonTargets.AllBuffered, new object[] { pos });
    }

    /// <summary>
    /// Drops the gun of slot pos from the hand when that slot is chosen, otherwise from the back,
    /// and clears the matching pack slot. If the slot is chosen but its gun was stowed with Q, the
    /// hand is empty and nothing is dropped.
    /// </summary>
    [PunRPC]
    public void RpcGiveupWeapon(int pos)
    {
        //是手里的武器
        if (NumPlayerChoose == pos + 1)
        {
            if (weaponHolder.childCount != 0)
            {
                // Only the owner asks for the pickup, since this handler runs on every client and
                // the pickup should be spawned once.
                if (photonView.isMine)
                {
                    CmdLoadGoods(weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().pickUpObj.name, 1);
                }
                
                Destroy(weaponHolder.GetChild(0).gameObject);
                if (NumPlayerChoose == 1)
                {
                    pack.weapon_1 = weaponLibrary.weaponname.EMPTY;
                }else if(NumPlayerChoose == 2)
                {
                    pack.weapon_2 = weaponLibrary.weaponname.EMPTY;

                }
                hasGun = false;
                PackToLook.ToUpdate = true;
            }
        }
        else//是背后的武器
        {
            // Back path: the gun is removed from its back slot without touching hasGun, because
            // the hand is unchanged.
            if (backHolder[pos].childCount != 0)
            {
                if (photonView.isMine)
                {
                    CmdLoadGoods(backHolder[pos].GetChild(0).GetComponent<WeaponGraphics>().pickUpObj.name, 1);
                }

                Destroy(backHolder[pos].GetChild(0).gameObject);
                if (pos + 1 == 1)
                {
                    pack.weapon_1 = weaponLibrary.weaponname.EMPTY;
                }
                else if (pos + 1 == 2)
                {
                    pack.weapon_2 = weaponLibrary.weaponname.EMPTY;

                }
                PackToLook.ToUpdate = true;
            }
        }
    }



    /// <summary>
    /// Returns early while a reload runs, or when the pack has no entry or a zero count for the
    /// gun's bullet type; both cases show the same event message.
    /// </summary>
    public void ReloadBullet()
    {
            if (isReloading == true)
            {
                return;
            }

            if (pack.objDictionary.ContainsKey(currentWeapon.bulletName) && pack.objDictionary[currentWeapon.bulletName] == 0)
            {
                gameManager.instance.SetEventPlay("没有弹药");
                return;
            }
            if (pack.objDictionary.ContainsKey(currentWeapon.bulletName) == false)
            {
                gameManager.instance.SetEventPlay("没有弹药");
                return;
            }

            StartCoroutine(Reload_coroutine());


    }
    /// <summary>
    /// Sent only to the master client, which spawns the pickup at its own copy's hand position.
    /// </summary>
    public void CmdLoadGoods(string name, int num)
    {
        GetComponent<PhotonView>().RPC("RpcExportGoods", PhotonTargets.MasterClient, new object[] { name, num });
    }
    [PunRPC]
    public void RpcExportGoods(string name, int num)
    {
        gameManager.instance.InsObj(name, weaponHolder.position, weaponHolder.rotation, 0, num);
    }

    /// <summary>
    /// Waits the gun's reloadTime, then moves bullets from the pack into the gun. Because
    /// isReloading stays set during the wait, no key switch can start.
    /// </summary>
    IEnumerator Reload_coroutine()
    {
        isReloading = true;
        yield return new WaitForSeconds(currentGraphics.reloadTime);
        if (pack.objDictionary.ContainsKey(currentWeapon.bulletName))
        {
            // Fills the gun when the pack has enough. For example, with maxBullets 30, bullets 12
            // and 50 in the pack, 18 are taken, leaving 32 in the pack and 30 in the gun. With
            // only 10 in the pack, the gun reaches 22 and the pack reaches 0.
            if (pack.objDictionary[currentWeapon.bulletName] >= (currentWeapon.maxBullets - currentWeapon.bullets))
            {
                pack.objDictionary[currentWeapon.bulletName] -= (currentWeapon.maxBullets - currentWeapon.bullets);
                currentWeapon.bullets = currentWeapon.maxBullets;
            }
            else
            {
                currentWeapon.bullets += pack.objDictionary[currentWeapon.bulletName];
                pack.objDictionary[currentWeapon.bulletName] = 0;
            }
        }
        PackToLook.ToUpdate = true;
        isReloading = false;

    }

    /// <summary>
    /// Called every frame by the owner, but sends an RPC only when the sight on MirrorPoint differs
    /// from the gun's currentMirror, so the buffered RPC is not repeated each frame.
    /// </summary>
    void SetMirrorPart()
    {
        if (weaponHolder.childCount!=0 && hasGun)
        {
          // A nonzero currentMirror means a sight should be attached; its prefab name is
          // currentMirror.ToString() followed by "beijing_use".
          if(weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().currentMirror!=0)
            {
                if(weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint.childCount==0)
                        {      
                           GetComponent<PhotonView>().RPC("RpcSetMirror", PhotonTargets.AllBuffered, new object[] {weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().currentMirror.ToString()+"beijing_use",true});
                        }else
                        {
                            if(weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint.GetChild(0).GetComponent<MirrorTYPE>().mirrorType!=weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().currentMirror)
                            {
                                GetComponent<PhotonView>().RPC("RpcSetMirror", PhotonTargets.AllBuffered, new object[] { weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().currentMirror.ToString() + "beijing_use", true });
                            }
                        }
            }
            else
            {
                // A currentMirror of 0 with an attached sight sends a removal; the name passed is
                // not used when ifTake is false.
                if (weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint.childCount != 0)
                {
                    GetComponent<PhotonView>().RPC("RpcSetMirror", PhotonTargets.AllBuffered, new object[] { weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().currentMirror.ToString() + "beijing_use", false });

                }
            }
            
        }
    }
    /// <summary>
    /// Runs on every client and destroys any sight on the held gun before adding the new one, so a
    /// replacement leaves one sight. It reads weaponHolder.GetChild(0), so the hand must hold the
    /// gun on every copy.
    /// </summary>
    [PunRPC]
    public void RpcSetMirror(string name,bool ifTake)
    {
        if (weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint.childCount != 0)
        {
            Destroy(weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint.GetChild(0).gameObject);
        }
        if (ifTake == true)
        {
            Instantiate(Resources.Load(name) as GameObject, weaponHolder.GetChild(0).GetComponent<WeaponGraphics>().MirrorPoint);
        }
    }

    #region OnPhotonSerializeView
    /// <summary>
    /// Only hasGun travels through the stream: the owner writes it and the other copies overwrite
    /// theirs with the received value.
    /// </summary>
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            stream.SendNext(hasGun);
            
        }
        else
        {
            // Network player, receive data
          hasGun = (bool)stream.ReceiveNext();
       }
    }

  
    #endregion

    public bool GetIfHasGun()
    {
        return hasGun;
    }

    public bool GetIfIsReloading()
    {
        return isReloading;
    }


    /// <summary>
    /// Handle of the most recent switch coroutine started from Update; SwitchOther calls are not
    /// stored here.
    /// </summary>
    [HideInInspector]
    public Coroutine switchIenum;
}
