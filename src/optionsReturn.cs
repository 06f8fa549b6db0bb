/*
 * Holds scene references to the weapon, camera eye and two back transforms.
 */
using UnityEngine;

public class optionsReturn : MonoBehaviour
{
    public Transform weaponHolder;
    public Transform cameraEyes;
    public Transform backOne;
    public Transform backTwo;
   
 
}
