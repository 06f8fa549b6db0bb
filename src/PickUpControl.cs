/*
 * Lets the local player pick up items and toggle doors with the F key by raycasting up to 2 units
 * along the camera's view. Weapons go to the WeaponManager. Bullets, grenades and attachments add
 * their counts to the backPack dictionary under the item's objname. Both kinds of pickup raise
 * PackToLook.ToUpdate so the inventory panel redraws. The picked object is hidden at once and then
 * destroyed through PickUpObj's network call.
 */
using UnityEngine;

public class PickUpControl : Photon.PunBehaviour
{
    [SerializeField] private LayerMask mask;
    [SerializeField] private Camera cam;
    
    private WeaponManager manager;

    // Start is called before the first frame update
    void Start()
    {
        manager = GetComponent<WeaponManager>();
        pack = GetComponentInChildren<backPack>();
    }
    private PickUpObj pickup;
    private SceneObjectPlay sceneObjectPlay;
    private Collider previousCollider;
    
    private backPack pack;
    // Update is called once per frame
    void Update()
    {
        // Only the owning client reads input and raycasts, so remote copies of this player never
        // pick anything up.
        if(!photonView.isMine)
            return;
        
        RaycastHit hit;
        // The ray starts at the camera's great-grandparent position but points along the camera's
        // own forward, and it only hits layers in mask.
        if (Physics.Raycast(cam.transform.parent.parent.parent.transform.position, cam.transform.forward, out hit, 2f, mask))
        {
            previousCollider = hit.collider;   
            
            if (hit.collider.tag == "Pickupweapon")
            {
                pickup = hit.collider.gameObject.GetComponent<PickUpObj>();
                pickup.OnOver();
                if (Input.GetKeyDown(KeyCode.F))
                {
                    manager.ChangeWeapon(pickup.weaponname);
                    // Hiding the object locally makes it disappear right away, before the master
                    // client's network destroy arrives.
                    hit.collider.gameObject.SetActive(false);
                    hit.collider.gameObject.GetComponent<PickUpObj>().CmdDes();
                    PackToLook.ToUpdate = true;
                }
            }else if (hit.collider.tag == "Pickupbullet" || hit.collider.tag == "Pickupboom" || hit.collider.tag == "Pickuppeijian")
            {
                pickup = hit.collider.gameObject.GetComponent<PickUpObj>();
                sceneObjectPlay = hit.collider.gameObject.GetComponent<SceneObjectPlay>();
                pickup.OnOver();
                if (Input.GetKeyDown(KeyCode.F))
                {
                    // Counts accumulate per key: picking up two 30-round boxes with the same
                    // objname leaves 60 under one entry.
                    if (!pack.objDictionary.ContainsKey(pickup.pickUp()))
                    {
                        pack.objDictionary.Add(pickup.pickUp(), sceneObjectPlay.num);
                    }
                    else
                    {
                        pack.objDictionary[pickup.pickUp()] += sceneObjectPlay.num;
                    }

                    PackToLook.ToUpdate = true;
                    hit.collider.gameObject.SetActive(false);
                    hit.collider.gameObject.GetComponent<PickUpObj>().CmdDes();
                }
            }
        }
        
        RaycastHit hit2;
        // The door check casts a second ray with no layer mask, so a door on any layer can be hit.
        if (Physics.Raycast(cam.transform.parent.parent.parent.transform.position, cam.transform.forward, out hit2, 2f))
        {
            if (hit2.collider.tag == "door")
            {
                if (Input.GetKeyDown(KeyCode.F))
                {
                    OpenDoorBase door = hit2.collider.transform.GetComponent<OpenDoorBase>();
                    if (door == null)
                    {
                        // The door script may sit on the collider or on its parent, and the parent
                        // is tried when the collider has none.
                        door = hit2.collider.transform.parent.GetComponent<OpenDoorBase>();
                    }

                    door.isOpened = !door.isOpened;
                }
            }
        }
    }
}
