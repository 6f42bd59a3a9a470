using UnityEngine;

/* NON PLAYER CHARACTER class handles all dialog and events and such associated with a character. Use this for the base class. */
[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter : adv_WorldObject
{
	public string							m_CharacterID;

	[HideInInspector]
	public adv_CharacterData				m_DlgData; // on start we grab the data fromthe character manager.

	/* DIALOGUE DATA */
	public adv_DialogueTree					m_DialogueTree;

	/* CINEMA TOOLS */
	public Camera[]							m_CameraPositions;

	/* ROTATION */
	private bool							m_Rotating;
	private Transform						m_Player;
	private float							m_CurrentRotateSpeed = 8.0f;
	private float							m_AngleTolerance = 15.0f;

	/* STARTUP */
	protected virtual void Start()
	{
		if(adv_CharacterManager.m_CharManager != null)
		{
			// If no character manager exists when Start runs, m_DlgData stays unset.
			m_DlgData = adv_CharacterManager.m_CharManager.GetCharData(m_CharacterID);
		}
	}

	/* TALK starts this character talking. */
	public virtual void Talk()
	{
		if( m_DialogueTree != null )
		{
			adv_DialogueManager diaMan = adv_DialogueManager.m_DialogueManager;
			if (diaMan == null)
			{
				Debug.Log( "Cannot do talk as dialogue manager is null! You need to run from premain menu to show dialog properly." );
				return;
			}
			// The same call either starts the dialogue or moves it on, so one interact input
			// drives the whole conversation.
			if (!adv_DialogueManager.m_DialogueManager.m_InDialogue)
			{
				adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTree);
			}
			else
			{
				adv_DialogueManager.m_DialogueManager.Continue();
			}
		}
	}

	public virtual void Update()
	{
		if(m_Rotating) 
		{
			// Rotation stops on the frame the function reports it is within tolerance.
			m_Rotating = RotateToFaceDirection(m_Player);
		}
	}
	
	public void RotateToPlayer()
	{
		// Throws if no object is tagged "Player".
		m_Player = GameObject.FindGameObjectWithTag("Player").transform;
		m_Rotating = true;
	}
	
	/*
	 * This will enable us to look AT the other character instead of just FACING them.
	 */ 
	public bool RotateToFaceDirection(Transform character_B)
	{
		// DESIRED DIRECTION
		Vector3 desiredDirection =  determineLookDirection(this.transform, character_B);
		
		// THE ANGLE FROM THIS CHAR TO THE DESIRED DIRECTION
		float angle = Vector3.Angle(transform.forward, desiredDirection);
			
		// DETERMINE TURN AROUND
		Quaternion initialRotation = transform.rotation;
		
		// The target is flattened to this character's height so the turn happens only around the
		// vertical axis.
		Vector3 tmpPosition = character_B.position;
		tmpPosition.y = transform.position.y;
		transform.LookAt(tmpPosition, Vector3.up);
		Quaternion destination = transform.rotation;
		
		// LookAt above was only used to compute the target rotation. It is restored here and then
		// eased toward by rotateSpeed * deltaTime each frame.
		transform.rotation = initialRotation;
		transform.rotation = Quaternion.Slerp(transform.rotation, destination, m_CurrentRotateSpeed* Time.deltaTime);
		
		// Vector3.Angle is never negative, so this is a test of angle < 15 degrees. Within that it
		// snaps to face the player exactly and returns false.
		if(angle < m_AngleTolerance && angle > -m_AngleTolerance)
		{
			transform.LookAt(tmpPosition, Vector3.up);
			return false;
		}
		
		return true;
	}
	
	/* DETERMINE LOOK DIRECTION gives us the direction the character is looking. */
	public Vector3 determineLookDirection(Transform character_A, Transform character_B)
	{
		Vector3 tmpPosition = character_B.position;
		tmpPosition.y = character_A.position.y;
		Vector3 desiredDirection = tmpPosition - character_A.position;
		
		// Normalize leaves a zero vector when the two characters stand at the same XZ position.
		desiredDirection.Normalize();
		
		return desiredDirection;
	}
}
