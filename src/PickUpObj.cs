/*
 * Marks a pickable scene object: it lights its glow when looked at and offers its objname as the
 * backPack key. It also asks the master client to destroy it across the network.
 */
using UnityEngine;

public class PickUpObj : Photon.PunBehaviour
{
    public weaponLibrary.otherthingsName thingsName;
    [SerializeField] private GameObject faguang;
    
    public weaponLibrary.weaponname weaponname;
    public string objname;

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnOver()
    {
        faguang.SetActive(true);
    }

    private void OnMouseExit()
    {
        faguang.SetActive(false);
    }
    
    public string pickUp()
    {
        return objname;
    }
    
    
    public void CmdDes()
    {
        // The RPC goes only to the master client, which performs the networked destroy.
        GetComponent<PhotonView>().RPC("rpcDes", PhotonTargets.MasterClient);
    }
    
    [PunRPC]
    public void rpcDes()
    {
        PhotonNetwork.Destroy(gameObject);
    }
}
