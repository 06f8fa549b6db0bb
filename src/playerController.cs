/*
 * Turns keyboard and mouse input into movement, look and camera-mode requests each frame and
 * passes them to the sibling playerMoter, which stores them and applies them in FixedUpdate. Speed
 * starts from the base value and is changed by crouch, sprint and gun modifiers, then eased toward
 * the target. While airborne the eased value is frozen. Jumping sets the airborne flag and
 * OnTriggerStay clears it. While paused, every motor input is zeroed before any other step.
 */
using DG.Tweening;
using Photon;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(playerMoter))]

public class playerController : MonoBehaviour
{
    [SerializeField]
    private float speed = 3f;

    [SerializeField]
    private float lookSensitivity = 3f;

    [SerializeField]
    private float thrusterFuelBurnSpeed = 1f;
    [SerializeField]
    private float thrusterFuelRegenSpeed = 0.3f;
    private float thrusterFuelAmount = 1f;

    /// <summary>
    /// The beijing_ values are percentages; AimmingToggle divides them by 100 to scale mouse look
    /// while aiming through the matching scope, so 50 gives half speed.
    /// </summary>
    [Header("不同倍镜视角移速(%)")]

    [SerializeField]
    private int beijing_1;

    [SerializeField]
    [Header("不同倍镜视角移速(%)")]
    private int beijing_2;

    [SerializeField]
    [Header("不同倍镜视角移速(%)")]
    private int beijing_4;

    [SerializeField]
    [Header("不同倍镜视角移速(%)")]
    private int beijing_8;

    [SerializeField]
    private Animator CamAnim;

    [SerializeField]
    private LayerMask environmentMask;
    private int i = 1;
    public float GetThrusterFuelAmount()
    {
        return thrusterFuelAmount;
    }
    //component
    private playerMoter motor;
    private Rigidbody rb;
    private bool isjumping;
    [HideInInspector]
    public bool isDown;

    [HideInInspector]
    public bool isAimming;

    [HideInInspector]
    public bool canFly;
    private Vector3 _vel;
    private Vector3 fixedVelocity;
    void Start()
    {
        motor = GetComponent<playerMoter>();
        rb = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Confined;
        isjumping = true;

    }
    void Update()
    {
        //key controll movemet

        if(PauseMenu.IsOn){
            // The motor keeps the last values it was given, so they are zeroed here or the player
            // would keep moving and turning while paused.
            motor.Move(Vector3.zero);
            motor.Rotate(Vector3.zero);
            motor.RotateCamera(0);
            return;
        }

        if (Input.GetKey(KeyCode.LeftAlt))
        {

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            if (!PlayerUI.isLookingPack)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }

        }


        float _xMov = Input.GetAxis("Horizontal");
        float _zMov = Input.GetAxis("Vertical");

        // Animator blend value: full input gives 0.5 when walking, the sprint branch doubles it to
        // 1, and it is forced to 0 while airborne.
        float _speedCtrl = Mathf.Max(Mathf.Abs(_xMov), Mathf.Abs(_zMov)) / 2;

        Vector3 _movHorizontal = transform.right * _xMov;
        Vector3 _movVeritcal = transform.forward * _zMov;

        // With speed 3, crouching gives 1.5, sprinting doubles that to 3, and holding a gun
        // multiplies by 0.7 to 2.1.
        float _speed = speed;

        if (Input.GetKey(KeyCode.LeftControl))
        {
            isDown = true;
            _speed = speed * 0.5f;


        }
        else if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            isDown = false;
            _speed = speed;
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            _speed *= 2f;
            _speedCtrl *= 2;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            _speed *= 1f;
        }
        if (GetComponent<WeaponManager>().hasGun)
        {
            _speed *= 0.7f;
        }

        Vector3 _velosity = (_movHorizontal + _movVeritcal) * _speed;
        // Eases toward the target at rate 8 per second; at 60 fps each frame closes about 13% of
        // the remaining gap.
        _vel = Vector3.Lerp(fixedVelocity, _velosity, Time.deltaTime * 8f);
        // On the ground the eased value is stored; in the air the stored value is reused, so input
        // cannot steer mid-jump.
        if (!isjumping)
        {
            fixedVelocity = _vel;
        }
        else
        {
            _vel = fixedVelocity;
            _speedCtrl = 0;
        }
        CamAnim.SetFloat("speed", _speedCtrl, 1, Time.deltaTime);
        motor.ApplyCamShakeSpeed(_vel.z);
        motor.Move(_vel);



        //mouse conttrolled camera rotation
        float _mouseX = Input.GetAxisRaw("Mouse X");
        float _mouseY = Input.GetAxisRaw("Mouse Y");

        //瞄准开关
        if (Input.GetMouseButtonDown(1) && GetComponent<WeaponManager>().hasGun)
        {
            isAimming = !isAimming;

            if (isAimming)
            {
                motor.SetAimmingCamera();
            }
            else
            {
                motor.SetNoAimCamera();
            }
        }

        //开关第三人称
        if (Input.GetKeyDown(KeyCode.L))
        {


            motor.SetThirdPersonCam();
        }

        if (GetComponent<WeaponManager>().isReloading)
        {
            isAimming = false;
            motor.SetNoAimCamera();
        }

        if (isAimming)
        {


            // A lower percentage slows the look while zoomed; a scope value AimmingToggle does not
            // handle leaves sensitivity unchanged.
            _mouseY *= AimmingToggle(GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror);
            _mouseX *= AimmingToggle(GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror);

        }
        if (!isAimming)
        {
            if (GetComponent<WeaponManager>().hasGun)
            {
                motor.SetNoAimCamera();
            }
        }
        Vector3 _rotation = new Vector3(0, _mouseX, 0f) * lookSensitivity;

        motor.Rotate(_rotation);

        float camRot = _mouseY * lookSensitivity;

        motor.RotateCamera(camRot);

        if (canFly)
        {

            FlyJump();
            return;
        }
        //按键起立
        if (Input.GetButtonDown("Jump") && !isjumping)
        {

            // Replaces the rigidbody velocity with a straight upward 5 units per second; isjumping
            // then freezes horizontal input until landing.
            rb.AddForce(Vector3.up * 70f, ForceMode.Acceleration);
            rb.velocity = new Vector3(0f, 5f, 0f);
            isjumping = true;

        }

    }

    void FlyJump()
    {
    }



    /// <summary>
    /// 0 and 1 share beijing_1, while 2, 4 and 8 each use their own field; any other value returns
    /// a multiplier of 1.
    /// </summary>
    float AimmingToggle(int n)
    {

        if (n == 0 || n == 1)
        {
            return beijing_1 * 1.0f / 100;
        }
        if (n == 2)
        {
            return beijing_2 * 1.0f / 100;
        }
        if (n == 4)
        {
            return beijing_4 * 1.0f / 100;
        }
        if (n == 8)
        {
            return beijing_8 * 1.0f / 100;
        }
        return 1;
    }
    /// <summary>
    /// Any trigger contact counts as ground; while Jump is held the flag stays set, otherwise the
    /// still-touching trigger would clear it right after take-off.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        //当触地时，isjumping为false
        if (Input.GetButton("Jump"))
        {
            return;
        }
        isjumping = false;
        return;

    }

    public bool GetIsJump()
    {
        return isjumping;
    }

    public bool GetIsDown()
    {
        return isDown;
    }

}
