/*
 * Polls every half second once enabled; when the particle system and its children have finished,
 * deactivates or destroys the object, then stops polling.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine ("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			if(!particleSystem.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				
				else
				{
					Destroy(gameObject);
				}

				break;
			}
		}
	}
	
}
