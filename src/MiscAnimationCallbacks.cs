/*
 * Public entry points that fire the tutorial-reset event, forward a click to this object's
 * HotSpots component, or start and stop the particle systems on the children smoke_1, smoke_2 and
 * smoke_3.
 */
using UnityEngine;

public class MiscAnimationCallbacks : MonoBehaviour 
{
	private static GameObject[] m_pszDoors;
	
	public void OnMenuSlideEnd()
	{
		EventHandler.TriggerEvent(EEventID.EVENT_RESET_TUTORIAL, null);
	}

	public void OnDoorOpen()
	{
		GetComponent<HotSpots>().HotSpotClick();
	}

	public void StartSmoke_1()
	{
		// The true argument makes Play and Stop also act on particle systems nested under the
		// named child.
		transform.FindChild("smoke_1").GetComponent<ParticleSystem>().Play(true);
	}
	
	public void StopSmoke_1()
	{
		transform.FindChild("smoke_1").GetComponent<ParticleSystem>().Stop(true);
	}
	
	public void StartSmoke_2()
	{
		transform.FindChild("smoke_2").GetComponent<ParticleSystem>().Play(true);
	}
	
	public void StopSmoke_2()
	{
		transform.FindChild("smoke_2").GetComponent<ParticleSystem>().Stop(true);
	}

	public void StartSmoke_3()
	{
		transform.FindChild("smoke_3").GetComponent<ParticleSystem>().Play(true);
	}
	
	public void StopSmoke_3()
	{
		transform.FindChild("smoke_3").GetComponent<ParticleSystem>().Stop(true);
	}
}
