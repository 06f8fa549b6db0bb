using UnityEngine;

/// <summary>
/// A door that turns open or shut about Y to follow isOpened, which PickUpControl toggles.
/// </summary>
public class OpenDoorBase : MonoBehaviour
{
    public bool isOpened;
    public float openAngle = 90f;
    public float turnSpeed = 180f;//每秒转动角度

    private float angle;

    void Update()
    {
        float target = isOpened ? openAngle : 0f;
        angle = Mathf.Clamp(target, angle - turnSpeed * Time.deltaTime, angle + turnSpeed * Time.deltaTime);
        transform.localEulerAngles = new Vector3(0, angle, 0);
    }
}
