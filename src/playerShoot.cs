/*
 * Runs the owning player's weapon input each frame: reloading, firing guns in one of two fire
 * modes, and arming and throwing grenades. A shot takes one round, plays a recoil camera shake,
 * tweens the weapon camera's zoom, plays muzzle effects on every client through a Photon RPC, and
 * spawns a networked bullet. Recoil strength comes from SetShakeData, which must run before shots
 * to give them their weapon values. Grenades need two RPC steps: one gives every client's held
 * grenade the same view ID, and a later one releases it into physics.
 */
using UnityEngine;
using MilkShake;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches this WeaponManager with GetComponent, so the attribute keeps it present on the
/// object.
/// </summary>
[RequireComponent(typeof(WeaponManager))]
public class playerShoot : Photon.PunBehaviour
{
    /// <summary>
    /// The camera's rotation aims the weapon holder and a thrown grenade, and Start takes its first
    /// child as weaponcam, replacing any value set in the Inspector.
    /// </summary>
    [SerializeField]
    Camera cam;
    [SerializeField]
    Camera weaponcam;
    [SerializeField]
    LayerMask mask;

    WeaponManager weaponManager;
    playerWeapon currentWeapon;
    /// <summary>
    /// The weapon holder found through the first child's first child's optionsReturn; Update turns
    /// it toward the camera while shooting or aiming and resets it otherwise.
    /// </summary>
    GameObject weaponPlate;

    /// <summary>
    /// One parameter set is reused for every shot; Shoot only replaces FadeOut and
    /// RotationInfluence.
    /// </summary>
    private ShakeInstance shakeInstance;
    private ShakeParameters shakeData;

    /// <summary>
    /// Filled by SetShakeData as the weapon's base recoil times any accessory factors; until then
    /// they are 0, so a shot's shake has only the random roll from −10 to 9.
    /// </summary>
    private float currentFadeout;
    private float currentVerJitter;
    private float currentHouJitter;
    private float currentVersionJitter;

    /// <summary>
    /// Set by Shoot and cleared on release, on reload, or when no gun is held; while true, Update
    /// keeps the weapon holder aimed along the camera.
    /// </summary>
    public bool isShooting = false;
    bool isThrowing = false;

    private const string PLAYER_TAG = "Player";

    /// <summary>
    /// Only one of the two is stored, chosen by the weapon camera's projection, and Shoot tweens
    /// around that stored value.
    /// </summary>
    private float defaultWeaponCamOrtho;
    private float defaultWeaponCamField;

    private void Awake()
    {
        // The base shake is a single kick on the X rotation axis with no roughness; Shoot then
        // sets its fade and axes per shot.
        shakeData = new ShakeParameters();
        shakeData.Strength = 1f;
        shakeData.Roughness = 0f;
        shakeData.FadeIn = 0.02f;
        shakeData.FadeOut = 2f;
        shakeData.PositionInfluence = Vector3.zero;
        shakeData.RotationInfluence = Vector3.right * 10f;
        shakeData.ShakeType = ShakeType.OneShot;
    }
    void Start()
    {
        if (cam == null)
        {
            Debug.LogError("PlayerShoot: No camera referenced");
            this.enabled = false;
        }

        weaponManager = GetComponent<WeaponManager>();
        weaponPlate = this.transform.GetChild(0).GetChild(0).GetComponent<optionsReturn>().weaponHolder.transform.gameObject;
        // weaponcam is set here before SetDefaultWeaponCamF reads its starting view.
        weaponcam = cam.transform.GetChild(0).GetComponent<Camera>();
        SetDefaultWeaponCamF();
    }
    void Update()
    {
        // While a menu or the backpack view is open, no input is processed but the release of
        // Fire1, so a held automatic fire or grenade does not go on behind the menu.
        if (PauseMenu.IsOn 
            || PlayerUI.isLookingPack)
        {
            if (Input.GetButtonUp("Fire1"))
            {
                CancelInvoke("Shoot");
                isShooting = false;
                isThrowing = false;
            }
            return;
        }

        // Only the owning client's copy reads input; remote copies act only when they receive
        // RPCs.
        if (!photonView.isMine)
            return;

        // throwGrenade_part reads weaponHolder.GetChild(0), so it runs only when a child exists;
        // otherwise the grenade flags and the countdown UI are cleared each frame.
        if (weaponManager.hasGrenade && weaponManager.weaponHolder.childCount != 0)
        {
            throwGrenade_part();
        }
        else
        {
            isThrowing = false;
            weaponManager.hasGrenade = false;
            weaponManager.playerUI.boomTime.SetActive(false);
        }

        // Returning here also skips the weapon holder reset below.
        if (!weaponManager.hasGun)
        {
            isShooting = false;
            return;
        }
        else
        {
            currentWeapon = weaponManager.GetCurrentWeapon();
            // Reload only when the magazine is not full; the return skips firing in that frame.
            if(currentWeapon.bullets < currentWeapon.maxBullets && Input.GetButtonDown("Reload"))
            {
                weaponManager.ReloadBullet();
                return;
            }

            
            // Plays the empty click only on the press frame and only if the graphics object has an
            // AudioSource; Shoot itself starts the reload.
            if (currentWeapon.bullets <= 0 && Input.GetButtonDown("Fire1") 
                && weaponManager.GetCurrentGraphics().gameObject.GetComponent<AudioSource>()  )
            {
                weaponManager.GetCurrentGraphics().gameObject.GetComponent<AudioSource>().PlayOneShot(weaponManager.GetCurrentGraphics().noBulletClip);
            }


            // The held item's PickUpObj.thingsName picks the fire mode; any other kind fires
            // nothing here.
            switch (weaponManager.GetCurrentGraphics().pickUpObj.GetComponent<PickUpObj>().thingsName)
            {
                case weaponLibrary.otherthingsName.Buqiang_gun:
                    BuQiangShootPart();
                    break;
                case weaponLibrary.otherthingsName.Sniper_gun:
                    JvjiqiangShootPart();
                    break;
                default:
                    break;
            }


            if (isShooting || GetComponent<playerController>().isAimming)
            {
                if(weaponManager.switchIenum != null)
                {//先停下现在那个站起来的协程
                    StopCoroutine(weaponManager.switchIenum);
                    weaponManager.isSwitching = false;
                }

                // Faces the holder along camera forward with camera up as its up vector, so the
                // gun points where the view looks.
                if (photonView.isMine)
                {
                    weaponPlate.transform.LookAt(weaponPlate.transform.position + cam.transform.rotation * Vector3.forward,
                    cam.transform.rotation * Vector3.up);
                }
            }
            else
            {
                if (photonView.isMine)
                {
                    weaponPlate.transform.localPosition = Vector3.zero;
                    weaponPlate.transform.localRotation = Quaternion.identity;
                }
            }
        }
        
    }

    void BuQiangShootPart()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // First shot at once, then one every 1/fairRate seconds until release; for example,
            // fairRate 10 fires every 0.1 s.
            InvokeRepeating("Shoot", 0f, 1f / currentWeapon.fairRate);
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            // Release cancels the repeat, also while a menu blocks the rest of the input.
            CancelInvoke("Shoot");
            isShooting = false;
        }
    }
    void JvjiqiangShootPart()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // One shot per press, with no repeat.
            Shoot();
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            isShooting = false;
        }
    }

    //记录weaponcam的初始视野
    public void SetDefaultWeaponCamF()
    {
        // Shoot offsets the zoom from the value stored here, so call this while the weapon camera
        // is at rest.
        if (weaponcam.orthographic)
        {
            defaultWeaponCamOrtho = weaponcam.orthographicSize;
        }
        else
        {
            defaultWeaponCamField = weaponcam.fieldOfView;
        }
    }

    

    /// <summary>
    /// On press, every client's held grenade gets a freshly allocated view ID, the grenade learns
    /// this player's name, the UI countdown starts from its delay and the fuse starts; release only
    /// clears isThrowing. If the grenade explodes while still held, one of its item is removed from
    /// the pack and hasGrenade is cleared.
    /// </summary>
    public void throwGrenade_part()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            
            isThrowing = true;
            // PhotonTargets.All includes this client, so every copy of the held grenade gets the
            // same view ID.
            GetComponent<PhotonView>().RPC("RpcApplyViewID", PhotonTargets.All, new object[] { PhotonNetwork.AllocateViewID() });
            weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<grenade_base>().GetInformation(transform.name);
            weaponManager.playerUI.SetBoomTiming(weaponManager.weaponHolder.GetChild(0).GetComponent<grenade_base>().delay);
            weaponManager.weaponHolder.GetChild(0).GetComponent<grenade_base>().startDelay = true;
        }
       
        else if(Input.GetButtonUp("Fire1"))
        {
            
            isThrowing = false;
        }

        // Checked every frame while a grenade is held, so an explosion in hand still uses up the
        // item.
        if (weaponManager.weaponHolder.GetChild(0).GetComponent<grenade_base>().hasExplode)
        {
            string _name = weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<grenade_base>().
                sourceOBJ.GetComponent<PickUpObj>().objname;
            // The pack count is keyed by the grenade source's objname, and that key has to exist
            // in objDictionary.
            weaponManager.pack.objDictionary[_name]--;
            PackToLook.ToUpdate = true;
            weaponManager.hasGrenade = false;
        }
    }

    [PunRPC]
    public void RpcApplyViewID(int viewId)
    {
        // Each client sets the ID on its own copy found at this player's weaponHolder.GetChild(0),
        // so that child has to be the grenade on every client.
        weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<PhotonView>().viewID = viewId;
    }
    public void CmdThrow()
    {

        // Uses up one grenade from the pack, points the grenade along the camera's forward from
        // the weapon holder, clears hasGrenade and has every client release it.
        string _name = weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<grenade_base>().
                sourceOBJ.GetComponent<PickUpObj>().objname;
        weaponManager.pack.objDictionary[_name]--;
        PackToLook.ToUpdate = true;

        weaponManager.weaponHolder.GetChild(0).gameObject.transform.LookAt(weaponPlate.transform.position + cam.transform.rotation * Vector3.forward,
                    cam.transform.rotation * Vector3.up);



        weaponManager.hasGrenade = false;


       

        GetComponent<PhotonView>().RPC("RpcOnThrow",PhotonTargets.All);
        
    }

    [PunRPC]
    public void RpcOnThrow()
    {

        // The held grenade stays kinematic without gravity or collider until now; after Setup it
        // is unparented so it stops following the holder.
        weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<Rigidbody>().isKinematic = false;
        weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<Rigidbody>().useGravity = true;
        weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<CapsuleCollider>().enabled = true;


        weaponManager.weaponHolder.GetChild(0).gameObject.GetComponent<grenade_base>().Setup();

        // Unparenting is done last because every earlier line finds the grenade as
        // weaponHolder.GetChild(0).
        weaponManager.weaponHolder.GetChild(0).gameObject.transform.parent = null;
    }

    public void CmdOnShootEffect()
    {
        // Sent to all, the shooter included, so everyone sees the flash and hears the shot.
        GetComponent<PhotonView>().RPC("RpcDoShootEffect", PhotonTargets.All);
    }

    [PunRPC]
    public void RpcDoShootEffect()
    {
        // A hasxiaoyanORxiaoyin value of 1 skips the flash and 2 skips the sound; any other value
        // plays both.
        if (weaponManager.GetCurrentGraphics().hasxiaoyanORxiaoyin != 1)
        {
            weaponManager.GetCurrentGraphics().muzzleFlash.Play();
        }
        if (weaponManager.GetCurrentGraphics().gameObject.GetComponent<AudioSource>()
            && weaponManager.GetCurrentGraphics().hasxiaoyanORxiaoyin != 2)
        {
            weaponManager.GetCurrentGraphics().gameObject.GetComponent<AudioSource>().PlayOneShot(weaponManager.GetCurrentGraphics().level1ShootClip);
        }
    }


    /// <summary>
    /// With no graphics the previous values are kept.
    /// </summary>
    public void SetShakeData()
    {
        if(weaponManager.GetCurrentGraphics() == null)
        {
            return;
        }

        // Each value is the weapon's base times the mid and rear accessory factors; for example,
        // VerJitter 4 with two factors of 0.5 gives 1.
        currentFadeout = weaponManager.GetCurrentGraphics().ReplySpeed;
        currentVerJitter = weaponManager.GetCurrentGraphics().VerJitter;
        currentHouJitter = weaponManager.GetCurrentGraphics().HouJitter;
        currentVersionJitter = weaponManager.GetCurrentGraphics().VersionJitter;

        if (weaponManager.GetCurrentGraphics().currentAccessoriesZhong != null)
        {
            currentFadeout *= weaponManager.GetCurrentGraphics().currentAccessoriesZhong._ReplySpeed;
            currentVerJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesZhong._VerJitter;
            currentHouJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesZhong._HouJitter;
            currentVersionJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesZhong._VersionJitter;
        }
        if (weaponManager.GetCurrentGraphics().currentAccessoriesHou != null)
        {
            currentFadeout *= weaponManager.GetCurrentGraphics().currentAccessoriesHou._ReplySpeed;
            currentVerJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesHou._VerJitter;
            currentHouJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesHou._HouJitter;
            currentVersionJitter *= weaponManager.GetCurrentGraphics().currentAccessoriesHou._VersionJitter;
        }
    }



    void Shoot()
    {
        
        // Shots triggered by the repeat during a reload are dropped here, while the repeat keeps
        // running.
        if (!photonView.isMine || weaponManager.isReloading)
        {
            isShooting = false;
            return;
        }

        // Firing with an empty magazine starts a reload instead of a shot.
        if (currentWeapon.bullets <= 0)
        {
            weaponManager.ReloadBullet();
            return;
        }

        isShooting = true;
        currentWeapon.bullets--;
       

        
        // Recoil recovery time is random between half and all of currentFadeout; for example, 2
        // gives 1 to 2 seconds.
        shakeData.FadeOut = UnityEngine.Random.Range(currentFadeout/2f, currentFadeout);
        
        // Pitch kicks from 0 up to VerJitter, yaw within ±HouJitter, and roll is a whole number
        // from −10 to 9 (integer Range excludes the top).
        shakeData.RotationInfluence = new Vector3(
            UnityEngine.Random.Range(0f, currentVerJitter),
            UnityEngine.Random.Range(-currentHouJitter, currentHouJitter), 
            UnityEngine.Random.Range(-10, 10));

        shakeInstance = Shaker.ShakeAll(shakeData, 1);
       

        if (weaponcam.orthographic)
        {
            // The zoom goes down by currentVersionJitter and then up to default plus the jitter,
            // each leg taking 0.4/fairRate; at fairRate 10 each leg lasts 0.04 s.
            weaponcam.DOOrthoSize(defaultWeaponCamOrtho - currentVersionJitter, 0.4f / currentWeapon.fairRate).OnComplete(() =>
            {
                weaponcam.DOOrthoSize(defaultWeaponCamOrtho + currentVersionJitter, 0.4f / currentWeapon.fairRate);
            });
        }
        else
        {
            // Field of view moves by 500 times the jitter; for example, 0.01 moves it by 5
            // degrees.
            weaponcam.DOFieldOfView(defaultWeaponCamField - currentVersionJitter * 500f, 0.4f / currentWeapon.fairRate).OnComplete(() =>
            {
                weaponcam.DOFieldOfView(defaultWeaponCamField + currentVersionJitter * 500f, 0.4f / currentWeapon.fairRate);
            });
        }


        CmdOnShootEffect();

        CmdBulletFly();

        // Reloads right after the last round instead of on the next trigger pull.
        if(currentWeapon.bullets <= 0)
        {
            weaponManager.ReloadBullet();
        }

    }

    void CmdBulletFly()
    {
        
        
        // The muzzle point is the first child of the current graphics object.
        Transform _firePos = weaponManager.GetCurrentGraphics().gameObject.transform.GetChild(0);
        // PhotonNetwork.Instantiate creates the bullet on every client from the prefab name given
        // by GetCurrentBullet, but only this local copy gets the shooter name and damage.
        GameObject _bullet = PhotonNetwork.Instantiate(weaponManager.GetCurrentBullet(), _firePos.position, _firePos.rotation,0);
        _bullet.transform.position = _firePos.position;
        _bullet.transform.rotation = _firePos.rotation;
        _bullet.GetComponent<bullet_base>().GetInformation(transform.name, currentWeapon.damage);
    }

    public bool GetIfIsShooting()
    {
        return isShooting;
    }
    public bool GetIfIsThrowing()
    {
        return isThrowing;
    }

}
