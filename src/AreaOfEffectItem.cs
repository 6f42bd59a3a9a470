/*
 * Drags an area-effect item under the pointer each frame, then fires ActivateAbility where the
 * last raycast hit when the mouse is released, and destroys the item; subclasses supply the
 * effect.
 */
using UnityEngine;
using System.Collections;

public class AreaOfEffectItem : BaseItem 
{
	public float m_AreaOfEffectSize = 5;

	private bool m_HitPositionValid = false;
	private Vector3 m_LastHitPosition = Vector3.zero;

	public override void UseItem ()
	{
		base.UseItem ();

		StartCoroutine(AreaOfEffectItemDragging());

		GameControl.DragNDropIndicator(this.transform, m_AreaOfEffectSize);
	}

	private IEnumerator AreaOfEffectItemDragging()
	{
		CameraControl.s_ControlActive = false;

		while(!Input.GetMouseButtonUp(0))
		{
			Vector3 offsetMousePos = Input.mousePosition;
            // Aims 10% of screen height above the pointer, e.g. 108 pixels on a 1080-high screen,
            // so the item sits above a finger.
            offsetMousePos.y += Screen.height * 0.1F;
			Ray ray = Camera.main.ScreenPointToRay(offsetMousePos);
			RaycastHit hit;

			if(Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				this.transform.position = hit.point;
				m_LastHitPosition = hit.point;
				m_HitPositionValid = true;
			}
			else
			{
				this.transform.position = new Vector3(1000, 0, 0);
				m_HitPositionValid = false;
			}

			yield return null;
		}

		// A release over empty space fires nothing.
		if(m_HitPositionValid)
		{
			ActivateAbility(m_LastHitPosition);
		}

		CameraControl.s_ControlActive = true;

		DestroyItem();
	}

	virtual protected void ActivateAbility(Vector3 abilityCenter)
	{
	}

	protected override void DestroyItem ()
	{
		GameControl.gameControl.SetDragNDrop(false);

		base.DestroyItem ();
	}

	/// <summary>
	/// Returns true, so the base ActivateOnClick returns false and the item starts on press.
	/// </summary>
	public override bool ActivateOnPress ()
	{
		return true;
	}
}
