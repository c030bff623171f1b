// Stand-in for UFPS's vp_FPWeapon: recoil kept as position and rotation offsets that settle back,
// after the pauses given to ResetSprings.
using UnityEngine;

public class vp_FPWeapon : MonoBehaviour
{
    Vector3 basePosition, baseRotation, position, rotation;
    float positionPause, rotationPause;

    void Awake()
    {
        basePosition = transform.localPosition;
        baseRotation = transform.localEulerAngles;
    }

    public void ResetSprings(float positionReset, float rotationReset, float positionPause, float rotationPause)
    {
        position *= 1 - positionReset;
        rotation *= 1 - rotationReset;
        this.positionPause = Time.time + positionPause;
        this.rotationPause = Time.time + rotationPause;
    }

    public void AddForce2(Vector3 position, Vector3 rotation)
    {
        this.position += position;
        this.rotation += rotation;
    }

    void Update()
    {
        // Offsets ease to zero at a fixed rate in this stub, while UFPS moves the weapon with
        // springs whose stiffness and damping can be set.
        float settle = Mathf.Clamp01(10 * Time.deltaTime);
        if (Time.time >= positionPause)
            position = Vector3.Lerp(position, Vector3.zero, settle);
        if (Time.time >= rotationPause)
            rotation = Vector3.Lerp(rotation, Vector3.zero, settle);
        transform.localPosition = basePosition + position;
        transform.localEulerAngles = baseRotation + rotation;
    }
}
