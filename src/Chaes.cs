/*
 * Every fifteenth physics step sets _LerpCoeff to the average of its previous value and a random
 * value from 0 to 2.
 */
using UnityEngine;

public class Chaes : MonoBehaviour 
{
	private float old; 
	private int count;
	
	void Start () 
	{
		
	}
	
	void FixedUpdate () 
	{
		if(count == 15) 
		{
			float coeff = (Random.Range(0f, 2f)+ old)*0.5f;
			renderer.material.SetFloat("_LerpCoeff", coeff);
			old = coeff; 
			count = 0; 
		}
		
		count++; 
	}
}
