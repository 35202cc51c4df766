/*
 * Holds an agent's head and spine colliders and renames each one that is present with the agent
 * number as a prefix.
 */
using UnityEngine;

public class AgentModel : MonoBehaviour
{
	public Collider headCollider;
	public Collider spineCollider;
	
	public uint numAgent;

	public GalnoLor.Agent agent;

	public void NameColliders(uint agent)
	{
		if (headCollider != null) headCollider.name = agent.ToString() + "_HeadCollider";
		if (spineCollider != null) spineCollider.name = agent.ToString() + "_SpineCollider";
	}
}
