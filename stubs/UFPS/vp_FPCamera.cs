// Stand-in for UFPS's vp_FPCamera: mouse look (the yaw turns its parent, the controller; the pitch
// turns the camera), a callback at each step walked, and recoil forces that settle back.
using UnityEngine;

public class vp_FPCamera : MonoBehaviour
{
    public delegate void BobStepDelegate();

    public Vector2 m_MouseMove;
    public Vector2 MouseSensitivity = new Vector2(5, 5);
    public float Pitch;
    public float Yaw;
    public BobStepDelegate BobStepCallback;
    Vector3 basePosition, force;
    float roll, walked;

    void Awake()
    {
        Yaw = transform.parent.eulerAngles.y;
        basePosition = transform.localPosition;
    }

    public void AddForce2(Vector3 force) { this.force += force; }

    public void AddRollForce(float force) { roll += force; }

    internal void Walk(float distance)
    {
        walked += distance;
        if (walked < 1.5f)
            return;
        walked -= 1.5f;
        if (BobStepCallback != null)
            BobStepCallback();
    }

    void LateUpdate()
    {
        Yaw += m_MouseMove.x * MouseSensitivity.x;
        Pitch = Mathf.Clamp(Pitch - m_MouseMove.y * MouseSensitivity.y, -90, 90);
        float settle = Mathf.Clamp01(10 * Time.deltaTime);
        force = Vector3.Lerp(force, Vector3.zero, settle);
        roll = Mathf.Lerp(roll, 0, settle);
        transform.parent.rotation = Quaternion.Euler(0, Yaw, 0);
        transform.localRotation = Quaternion.Euler(Pitch, 0, roll);
        transform.localPosition = basePosition + force;
    }
}
