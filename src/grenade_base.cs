/*
 * Networked grenade that is thrown with an impulse, runs its fuse once startDelay is set, and then
 * explodes. The blast damages and pushes players in four nested spheres, so damage grows toward
 * the centre, and pushes other rigidbodies in the outer sphere. Smoke grenades skip damage and
 * leave only a long-lasting effect. An RPC then spawns the effect and removes the grenade on every
 * client.
 */
using UnityEngine;

public class grenade_base : Photon.PunBehaviour {

    private string localLayerName = "LocalPlayer";
    private string remoteLayerName = "RemotePlayer";
    public float Force;
    public float delay = 6f;
    public float range = 3f;
    [Header("一层的伤害，共4层")]
    public int damage_base = 50;

    public GameObject sourceOBJ;
    public GameObject BoomEffect;

    [HideInInspector]
    public bool hasExplode = false;

    [HideInInspector]
    public bool startDelay = false;
    private string sourseName;

    public void GetInformation(string name) {
        sourseName = name;
    }

    public void Setup()
    {
        // Force serves both as the throw impulse and as the explosion push strength.
        GetComponent<Rigidbody>().AddForce(transform.forward * Force, ForceMode.Impulse);
    }

    void Update()
    {
        if (startDelay)
        {
            // The fuse runs only on clients where startDelay was set. That client applies damage
            // through Explode. The buffered RPC then runs RpcExplode on every client, including
            // this one, and on players who join later.
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                startDelay = false;
                Explode();
                GetComponent<PhotonView>().RPC("RpcExplode", PhotonTargets.AllBuffered);
            }
        }
        
    }


    [PunRPC]
    public void RpcExplode() {
        //爆炸效果
        GameObject _boomEffect = Instantiate(BoomEffect, transform.position, Quaternion.identity);

        // Smoke is recognised by the SceneObjectPlay type on the prefab named by sourceOBJ; its
        // effect lasts 36 s instead of 3 s.
        if (((GameObject)Resources.Load(sourceOBJ.name)).GetComponent<SceneObjectPlay>().type == weaponLibrary.otherthingsName.Smoke)
        {
            Destroy(_boomEffect, 36);
        }
        else {
            Destroy(_boomEffect, 3f);
        }
        //销毁自己
        Destroy(gameObject);
    }

    public void Explode() {
        hasExplode = true;
        if (((GameObject)Resources.Load(sourceOBJ.name)).GetComponent<SceneObjectPlay>().type == weaponLibrary.otherthingsName.Smoke) {
            return;
        }
        //这里进入伤害部分
        Collider[] colliders = Physics.OverlapSphere(transform.position, range);
        foreach (var col in colliders)
        {
            // Both player layers count, so the thrower can be hurt too. Players are found by
            // collider name in gameManager's registry.
            if (col.gameObject.layer == LayerMask.NameToLayer(remoteLayerName) || col.gameObject.layer == LayerMask.NameToLayer(localLayerName))
            {
                Player pl = gameManager.GetPlayer(col.name);
                if (pl != null) {
                    pl.CmdTakeDamage(damage_base, sourseName);
                    pl.CmdTakeForce(Force, transform.position, range);
                }
            }
            else if (col.GetComponent<Rigidbody>()) {
                // Only the outermost sphere pushes non-player rigidbodies.
                col.GetComponent<Rigidbody>().AddExplosionForce(Force, transform.position, range);
            }
        }

        Collider[] colliders2 = Physics.OverlapSphere(transform.position, range * 0.75f);
        foreach (var col in colliders2)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer(remoteLayerName) || col.gameObject.layer == LayerMask.NameToLayer(localLayerName))
            {
                Player pl = gameManager.GetPlayer(col.name);
                if (pl != null) {
                    pl.CmdTakeDamage(damage_base, sourseName);
                    pl.CmdTakeForce(Force, transform.position, range * 0.75f);
                }
            }
        }

        Collider[] colliders3 = Physics.OverlapSphere(transform.position, range * 0.5f);
        foreach (var col in colliders3)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer(remoteLayerName) || col.gameObject.layer == LayerMask.NameToLayer(localLayerName))
            {
                Player pl = gameManager.GetPlayer(col.name);
                if (pl != null) {
                    pl.CmdTakeDamage(damage_base, sourseName);
                    pl.CmdTakeForce(Force, transform.position, range * 0.5f);
                }
            }
        }

        Collider[] colliders4 = Physics.OverlapSphere(transform.position, range * 0.25f);
        foreach (var col in colliders4)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer(remoteLayerName) || col.gameObject.layer == LayerMask.NameToLayer(localLayerName))
            {
                Player pl = gameManager.GetPlayer(col.name);
                if (pl != null) {
                    pl.CmdTakeDamage(damage_base, sourseName);
                    pl.CmdTakeForce(Force, transform.position, range * 0.25f);
                }
            }
        }
    }

}
