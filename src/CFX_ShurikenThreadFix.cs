/*
 * Turns emission off on every child particle system when enabled, then one frame later turns it
 * back on and restarts each system with its children.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem ps in systems) 
		{
			ps.enableEmission = false;			
		}
		StartCoroutine ("WaitFrame");
	}

	
	IEnumerator WaitFrame()
	{
		yield return null;
		
		foreach (ParticleSystem ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
