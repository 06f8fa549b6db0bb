/*
 * Holds a scene item's settings for pickup and keeps only its count, num, in step across the
 * Photon network.
 */
using UnityEngine;

public class SceneObjectPlay : Photon.PunBehaviour ,IPunObservable
{
    public weaponLibrary.otherthingsName type;//种类
    public string NickName;//名称
    public int num;//数量
    public float speed;//移动速度
    public int damage;//伤害
    public float damageRange;//爆炸伤害范围
    public int bulletMaxnum;//也许只有霰弹枪有
    public float fairate;
    public int mirrortype;
    public Color color;
    public GameObject GraphicObj;
    public string information;//信息
    [TextArea]
    public string MoreInformation;

    /// <summary>
    /// The writing side sends num on each serialization pass and every reader takes it back in the
    /// same order; no other field is sent.
    /// </summary>
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)//序列化数量
    {
        if (stream.isWriting)
        {
            stream.SendNext(num);
        }
        else
        {
            num = (int)stream.ReceiveNext();
        }
    }
}
