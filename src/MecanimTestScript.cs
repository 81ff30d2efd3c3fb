/*
 * Keyboard test harness for a character Animator. Awake hashes the parameter names once into
 * static fields. Each Update clears the one-shot bools and the direction, then sets parameters
 * from the keys pressed that frame. OnAnimatorIK aims the head at lookAtObject, or turns the
 * look-at weight off when there is none.
 */
using UnityEngine;

public class MecanimTestScript : MonoBehaviour
{
	public Animator anim;

	public Transform lookAtObject;

	public float lookAtWeight = 1f;

	/// <summary>
	/// Parameter hashes stay -1 until Awake has run.
	/// </summary>
	private static int m_Speed = -1;

	private static int m_Direction = -1;

	private static int m_Dodge = -1;

	private static int m_Jump = -1;

	private static int m_Slide = -1;

	private static int m_Death = -1;

	private static int m_Slash = -1;

	private static int m_ShurikenLock = -1;

	private static int m_ShurikenShot = -1;

	private void InitMecanim(ref int variable, string parameter)
	{
		variable = Animator.StringToHash(parameter);
	}

	private void InitMecanimAll()
	{
		InitMecanim(ref m_Slash, "Slash");
		InitMecanim(ref m_ShurikenLock, "Shuriken Lock");
		InitMecanim(ref m_ShurikenShot, "Shuriken Shot");
		InitMecanim(ref m_Jump, "Jump");
		InitMecanim(ref m_Slide, "Slide");
		InitMecanim(ref m_Death, "Death");
		InitMecanim(ref m_Speed, "Speed");
		InitMecanim(ref m_Direction, "Direction");
		InitMecanim(ref m_Dodge, "Dodge");
	}

	private void IKLookAt(Vector3 position)
	{
		// The arguments are the overall weight, then body 0.3, head 0.6, eyes 1 and clamp 0.5.
		anim.SetLookAtWeight(lookAtWeight, 0.3f, 0.6f, 1f, 0.5f);
		anim.SetLookAtPosition(position);
	}

	private void OnAnimatorIK(int layerIndex)
	{
		if (lookAtObject != null)
		{
			IKLookAt(lookAtObject.position);
		}
		else
		{
			anim.SetLookAtWeight(0f);
		}
	}

	private void Awake()
	{
		InitMecanimAll();
	}

	/// <summary>
	/// Shuriken Lock is left out of the reset, so its toggled value persists between frames.
	/// Direction returns to 0 every frame, so A and S give ±1 only on the frame the key goes down.
	/// </summary>
	private void ResetMecanim()
	{
		anim.SetBool(m_Slash, false);
		anim.SetBool(m_ShurikenShot, false);
		anim.SetBool(m_Slide, false);
		anim.SetBool(m_Jump, false);
		anim.SetBool(m_Death, false);
		anim.SetFloat(m_Direction, 0f);
	}

	private void ActivateState(int state)
	{
		anim.SetBool(state, true);
	}

	private void ToggleState(int state)
	{
		anim.SetBool(state, !anim.GetBool(state));
	}

	private void ActivateState(int state, float value)
	{
		anim.SetFloat(state, value);
	}

	private void Update()
	{
		ResetMecanim();
		if (Input.GetKeyDown(KeyCode.Q))
		{
			ActivateState(m_Slash);
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			ToggleState(m_ShurikenLock);
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			ActivateState(m_ShurikenShot);
		}
		if (Input.GetKeyDown(KeyCode.T))
		{
			ActivateState(m_Slide);
		}
		if (Input.GetKeyDown(KeyCode.Y))
		{
			ActivateState(m_Jump);
		}
		if (Input.GetKeyDown(KeyCode.U))
		{
			ActivateState(m_Death);
		}
		if (Input.GetKeyDown(KeyCode.Keypad1))
		{
			ActivateState(m_Slide);
		}
		if (Input.GetKeyDown(KeyCode.Keypad2))
		{
			ActivateState(m_Jump);
		}
		if (Input.GetKeyDown(KeyCode.Keypad3))
		{
			ActivateState(m_Death);
		}
		if (Input.GetKeyDown(KeyCode.A))
		{
			anim.SetFloat(m_Direction, -1f);
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			anim.SetFloat(m_Direction, 1f);
		}
		// Because Direction was just reset to 0, holding Z yields 0.1 each frame instead of a
		// growing value; X likewise yields -0.1.
		if (Input.GetKey(KeyCode.Z))
		{
			anim.SetFloat(m_Direction, anim.GetFloat(m_Direction) + 0.1f);
		}
		if (Input.GetKey(KeyCode.X))
		{
			anim.SetFloat(m_Direction, anim.GetFloat(m_Direction) - 0.1f);
		}
	}
}
