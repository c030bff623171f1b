// Stand-in for UFPS's vp_FPController: walks by the event handler's move input in its yaw (which its
// vp_FPCamera sets), through its CharacterController with gravity and jumps.
using UnityEngine;

public class vp_FPController : MonoBehaviour
{
    public float MotorAcceleration = 0.18f;
    public float MotorJumpForce = 0.11f;
    float fallSpeed;

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
        fallSpeed = 0;
    }

    public void ActivateGameObject(bool active) { gameObject.SetActive(active); }

    void FixedUpdate()
    {
        vp_FPPlayerEventHandler player = GetComponent<vp_FPPlayerEventHandler>();
        CharacterController controller = GetComponent<CharacterController>();
        Vector2 input = player.InputMoveVector.Get();
        // Speed is only the input times MotorAcceleration times 25 per second, with none of UFPS's
        // motor damping.
        Vector3 move = Quaternion.Euler(0, transform.eulerAngles.y, 0) * new Vector3(input.x, 0, input.y)
            * (MotorAcceleration * 25 * Time.deltaTime);
        Vector3 start = transform.position;
        if (controller == null)
            transform.position += move;
        else
        {
            if (controller.isGrounded)
                fallSpeed = player.Jump.Active ? MotorJumpForce * 40 : -1;
            else
                fallSpeed += Physics.gravity.y * Time.deltaTime;
            controller.Move(move + Vector3.up * (fallSpeed * Time.deltaTime));
        }
        Vector3 walked = transform.position - start;
        walked.y = 0;
        vp_FPCamera fpCamera = GetComponentInChildren<vp_FPCamera>();
        if (fpCamera != null && (controller == null || controller.isGrounded))
            fpCamera.Walk(walked.magnitude);
    }
}
