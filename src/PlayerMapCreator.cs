/*
 * Every frame, feeds qInput movement axes, jump and mouse deltas into the vp_FP event handler and
 * camera, with no networking, firing or movement lock.
 */
using UnityEngine;

public class PlayerMapCreator : MonoBehaviour
{
	public vp_FPPlayerEventHandler m_FPPlayerEventHandler;
	public vp_FPController m_FPController;
	public vp_FPCamera m_FPCamera;
	
	void Update ()
	{
		InputMove();
		InputJump();
		InputLook();
	}
	
	#region Input
	void InputMove ()
	{	
		m_FPPlayerEventHandler.InputMoveVector.Set(new Vector2(qInput.GetAxis("Horizontal"), qInput.GetAxis("Vertical")));
	}
	
	void InputJump ()
	{	
		if (qInput.GetKey("Jump"))
			m_FPPlayerEventHandler.Jump.TryStart();
		else
			m_FPPlayerEventHandler.Jump.Stop();
	}
	
	void InputLook ()
	{	
		m_FPCamera.m_MouseMove.x = qInput.GetAxis("Mouse X");
		m_FPCamera.m_MouseMove.y = qInput.GetAxis("Mouse Y");
	}
	#endregion
}
