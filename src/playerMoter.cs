/*
 * Applies the movement, rotation and camera state that playerController sends through the setter
 * methods, which only store values. FixedUpdate then moves and yaws the rigidbody, clamps camera
 * pitch and keeps the minimap camera following. The camera's parent pitches in first person, its
 * grandparent holds the eye offset used for crouch height and third-person distance, and the
 * great-grandparent pitches in third person. Aiming changes field of view and reparents the weapon
 * camera onto the gun's aim point, with DOTween easing each change.
 */
using DG.Tweening;
using MilkShake;
using UnityEngine;
[RequireComponent(typeof(Rigidbody))]

public class playerMoter : MonoBehaviour
{
    [SerializeField]
    float cameraRotationLimit = 85f;

    public Camera cam;

    private Camera weaponcam;

    Vector3 velocity = Vector3.zero;

    private Vector3 rotation = Vector3.zero;
    private Vector3 thrusterForce = Vector3.zero;
    private float cameraRotationX;
    private float currentCameraRotationX;

    private float camshakeSpeed;
    private float timeIdle;

    private ShakeInstance shakeInstance;
    private ShakeParameters shakeData;

    private float defaultCamY;

    private Rigidbody rb;

    public bool isThirdPerson;

    Vector3 defalutCampos;

    void Awake()
    {
        shakeData = new ShakeParameters();
        shakeData.Strength = 0.5f;
        shakeData.Roughness = 0;
        shakeData.FadeIn = 0.2f;
        shakeData.FadeOut = 0.2f;
        shakeData.PositionInfluence = new Vector3(10f, 10f, 10f);
        shakeData.RotationInfluence = Vector3.zero;
        shakeData.ShakeType = ShakeType.OneShot;
    }
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        // Snaps the camera rig to the model's eye point, then records that local position as the
        // baseline that SetCameraUp, SetCameraDown and leaving third person return to.
        cam.transform.parent.transform.parent.transform.position = transform.GetChild(0).GetChild(0).GetComponent<optionsReturn>().cameraEyes.transform.position;
        defaultCamY = cam.transform.parent.transform.parent.transform.localPosition.y;
        defalutCampos = cam.transform.parent.transform.parent.transform.localPosition;

        weaponcam = cam.transform.GetChild(0).transform.GetComponent<Camera>();
    }

    //controll method

    public void Move(Vector3 vel)
    {
        velocity = vel;
    }

    public void Rotate(Vector3 rot)
    {
        rotation = rot;
    }

    public void RotateCamera(float rotX)
    {
        cameraRotationX = rotX;
    }

    public void ApplyThruster(Vector3 thr)
    {
        thrusterForce = thr;
    }

    public void ApplyCamShakeSpeed(float sp)
    {
        camshakeSpeed = sp;
    }

    void FixedUpdate()
    {
        // Rotation is skipped while the pack view is open, so the view stays still while that UI
        // is in use.
        PerformMovement();
        if (!PlayerUI.isLookingPack)
        {
            PerformRotation();
        }
        if (isThirdPerson)
        {
          
            
            ThirdPersonCamDistance();
        }

    }
    void PerformMovement()
    {
        if (velocity != Vector3.zero)
        {
            rb.MovePosition(rb.position + velocity * Time.fixedDeltaTime);
        }
        if (thrusterForce != Vector3.zero)
        {

            rb.AddForce(thrusterForce * Time.fixedDeltaTime, ForceMode.Acceleration);
        }

        // Keeps the minimap camera's parent 22 units above the player after every step.
        gameManager.instance.GetMiniMapCamera().gameObject.transform.parent.gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 22, gameObject.transform.position.z);
    }

    void PerformRotation()
    {
        rb.MoveRotation(rb.rotation * Quaternion.Euler(rotation));
        if (cam != null)
        {
            // Subtracting makes upward mouse motion lower the angle and tilt the view up; the sum
            // is clamped, so 80 with an input of -10 gives 90, held at 85.
            currentCameraRotationX -= cameraRotationX;
            currentCameraRotationX = Mathf.Clamp(currentCameraRotationX, -cameraRotationLimit, cameraRotationLimit);
            // In third person the outer pivot pitches, so the camera orbits behind the player; in
            // first person the camera's own parent pitches.
            if (isThirdPerson)
            {
                cam.transform.parent.parent.parent.transform.localRotation = Quaternion.Euler(new Vector3(currentCameraRotationX, 0f, 0f));
            }
            else
            {
                cam.transform.parent.transform.localEulerAngles = new Vector3(currentCameraRotationX, 0f, 0f);

            }
        }

        gameManager.instance.GetMiniMapCamera().gameObject.transform.parent.gameObject.transform.rotation *= Quaternion.Euler(rotation);
    }

    void ThirdPersonCamDistance()
    {
        if (GetComponent<playerShoot>().isShooting)
        {
            return;
        }
        RaycastHit hit;
        // Casts backward up to 2.1 units, skipped while shooting. On a hit the camera moves in to
        // the hit distance to stay in front of the obstacle; otherwise it sits 2 units back.
        if (Physics.Raycast(cam.transform.parent.parent.parent.transform.position, -cam.transform.parent.parent.transform.forward, out hit, 2.1f))
        {
            cam.transform.parent.parent.transform.DOLocalMoveZ(-hit.distance, 0.2f);
        }
        else
        {
            cam.transform.parent.parent.transform.DOLocalMoveZ(-2, 0.2f);
        }




    }

    public void SetAimmingCamera()
    {
        // Clears layer bit 256 so the main camera stops drawing that layer while aiming;
        // SetNoAimCamera sets the bit again.
        cam.cullingMask &= ~256;
        cam.DOFieldOfView(CamFieldReturn(GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror), GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed);

        if (GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror == 0)
        {
            // With no scope the weapon camera goes to the gun's plain aim point; SetParent with
            // false keeps local values, and the tweens below ease it to the new parent's origin.
            weaponcam.transform.SetParent(GetComponent<WeaponManager>().GetCurrentGraphics().NoMirrorAimPoint, false);
        }
        else
        {
            weaponcam.transform.SetParent(GetComponent<WeaponManager>().GetCurrentGraphics().AimPoint, false);

        }


        // Nudges the camera by 3 units over half the open time, then returns it to zero over 1.5
        // times that time.
        weaponcam.transform.DOBlendableLocalMoveBy(new Vector3(3, 3, 3), GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed * 0.5f, false).OnComplete(() =>
       {
           weaponcam.transform.DOLocalMove(Vector3.zero, GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed * 1.5f, false);
       });
        weaponcam.transform.DOBlendableLocalRotateBy(Vector3.zero, GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed * 0.5f);
        weaponcam.orthographic = true;
        weaponcam.farClipPlane = 10000;
        // Scoped views render the weapon camera orthographic, and a higher scope value gets a
        // smaller size: 8 gives 0.02. Any other value, including 0, stays perspective.
        if (GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror == 4)
        {
            weaponcam.orthographicSize = 0.03f;
        }
        else if (GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror == 8)
        {
            weaponcam.orthographicSize = 0.02f;

        }
        else if (GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror == 2)
        {
            weaponcam.orthographicSize = 0.04f;

        }
        else if (GetComponent<WeaponManager>().GetCurrentGraphics().currentMirror == 1)
        {
            weaponcam.orthographicSize = 0.05f;

        }
        else
        {
            weaponcam.orthographic = false;


        }

        GetComponent<playerShoot>().SetDefaultWeaponCamF();
    }

    public void SetNoAimCamera()
    {
        cam.cullingMask |= 256;
        // Reparenting with true keeps the world pose, so the tweens ease it back from wherever it
        // sat on the gun.
        weaponcam.transform.SetParent(cam.transform, true);

        cam.DOFieldOfView(60, GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed);
        weaponcam.transform.DOLocalMove(Vector3.zero, GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed, false);
        weaponcam.transform.DOLocalRotate(Vector3.zero, GetComponent<WeaponManager>().GetCurrentGraphics().openMirrorSpeed);
        weaponcam.orthographic = false;
        GetComponent<playerShoot>().SetDefaultWeaponCamF();

    }

    public void SetThirdPersonCam()

    {
        isThirdPerson = !isThirdPerson;
        if (isThirdPerson == true)
        {
            // Moves the pitch from the first-person pivot to the third-person pivot so the view
            // angle does not jump, and eases the rig 2 units back; turning off reverses the
            // transfer and returns to the saved offset.
            Vector3 eulerAngle = cam.transform.parent.localEulerAngles;
            cam.transform.parent.localRotation = Quaternion.identity;
            cam.transform.parent.parent.parent.transform.localEulerAngles = eulerAngle;
            cam.transform.parent.parent.transform.DOLocalMove(new Vector3(0, 0, -2f), 0.2f, false);

        }
        else
        {


            Vector3 eulerAngle = cam.transform.parent.parent.parent.transform.localEulerAngles;
            cam.transform.parent.parent.parent.transform.localRotation = Quaternion.identity;
            cam.transform.parent.localEulerAngles = eulerAngle;

            cam.transform.parent.parent.transform.DOLocalMove(defalutCampos, 0.2f, false);
        }

    }

    public void SetCameraDown()
    {
        cam.transform.parent.transform.parent.transform.DOLocalMoveY(defaultCamY - 0.5f, 0.2f, false);
    }

    public void SetCameraUp()
    {
        cam.transform.parent.transform.parent.transform.DOLocalMoveY(defaultCamY, 0.2f, false);


    }

    /// <summary>
    /// Maps scope value to field of view: 1 gives 50, 2 gives 40, 4 gives 20, 8 gives 5, and
    /// anything else gives 60, the value SetNoAimCamera uses.
    /// </summary>
    public float CamFieldReturn(int n)
    {

        if (n == 1)
        {
            return 50;
        }
        if (n == 2)
        {
            return 40;
        }
        if (n == 4)
        {
            return 20;
        }
        if (n == 8)
        {
            return 5;
        }
        return 60;
    }
}
