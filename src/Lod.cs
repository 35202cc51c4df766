/*
 * Shows one of several models based on distance to the Player-tagged object. The first distances
 * entry above that distance picks the model index, and beyond all entries every model is hidden.
 */
using UnityEngine;
using System.Collections;

public class Lod : MonoBehaviour
{
	void Start()
	{
		for(int i = 0; i < this.models.Length; i++)
		{
			this.models[i].SetActive(false);
		}
		if(this.player == null)
		{
			this.player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
		}
		StartCoroutine(CheckDistance());
	}

	IEnumerator CheckDistance()
	{
		while(true)
		{
			int stage = -1;
			float d = Vector3.Distance(this.player.position, this.transform.position);
			
			for(int i = 0; i < this.distances.Length; i++)
			{
				if (d < this.distances[i])
				{
					stage = i;
					break;
				}
			}
			
			if (this.current != stage)
			{
				SetLOD(stage);
			}
			
			// Farther objects are rechecked less often: 100 units gives a 4 s wait.
			this.updateInterval = d * 0.03f + 1;
			
			yield return new WaitForSeconds(this.updateInterval);
		}
	}

	void SetLOD(int stage)
	{
		// The new model is shown before the old one is hidden.
		if (stage >= 0)
		{
			this.models[stage].SetActive(true);
		}

		if (this.current >= 0)
		{
			this.models[this.current].SetActive(false);
		}

		this.current = stage;
	}

	public GameObject[] models;
	public float[] distances;
	private int current = -1;
	private Transform player;
	private float updateInterval;
}
