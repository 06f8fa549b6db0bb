/*
 * Networked projectile that flies along its forward axis. It damages remote players it hits and
 * spawns impact effects where it stops. If it hits nothing it removes itself after 3 s.
 */
using UnityEngine;

public class bullet_base : Photon.PunBehaviour {

    public float speed;
    public int demage_base;
    public float weight;
    public GameObject sourseOBJ;
    public GameObject Effect;

    private string remoteLayerName = "RemotePlayer";
    private string localLayerName = "LocalPlayer";

    [HideInInspector]
    public string sourceName;
    [HideInInspector]
    public int weapondamage;

    //another speed system

    private Vector3 _velocity;
    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        _velocity = transform.forward * speed;
        // A weight of 0 turns gravity off, so the bullet flies straight.
        if (weight == 0)
        {
            rb.useGravity = false;
        }
        rb.velocity = gameObject.transform.forward * speed;
        Destroy(gameObject, 3f);
    }

    public void GetInformation(string name,int weaponDamage) {
        sourceName = name;
        weapondamage = weaponDamage;
    }

    //Shoot的情况下，碰到物体消失，碰到人伤害
    void OnCollisionEnter(Collision collision)
    {

        // Remote players take weapondamage + demage_base (for example 20 + 10 = 30), applied only
        // on the owning client and looked up by collider name. PlayerBigCollider hits are ignored,
        // so the bullet keeps flying. Anything else, including the local player, only spawns
        // effects and removes the bullet.
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer(remoteLayerName))
        {
            if (photonView.isMine)
            {
                gameManager.GetPlayer(collision.collider.name).CmdTakeDamage(weapondamage + demage_base, sourceName);
            }

            foreach (var item in collision.contacts)
            {
                CmdcreatEffect(item.point, item.normal);
            }
            Destroy(gameObject);

        }
        else if (collision.collider.gameObject.layer != LayerMask.NameToLayer("PlayerBigCollider"))
        {
            foreach (var item in collision.contacts)
            {
                CmdcreatEffect(item.point, item.normal);
            }
            Destroy(gameObject);
        }

    }

    void CmdcreatEffect(Vector3 _pos, Vector3 _normal)
    {
        GameObject _effect = Instantiate(Effect, _pos, Quaternion.LookRotation(_normal));

        // Facing into the surface and then stepping 0.01 back along that facing leaves the effect
        // just off the surface rather than inside it.
        _effect.transform.LookAt(_pos - _normal);
        _effect.transform.Translate(Vector3.back * 0.01f);
        Destroy(_effect, 5f);
    }


}
