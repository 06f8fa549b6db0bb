using UnityEngine;

/// <summary>
/// Sits on a mounted scope model and says which scope it is.
/// </summary>
public class MirrorTYPE : MonoBehaviour
{
    public int mirrorType;
}
