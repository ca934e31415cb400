/*
 * Runs a start countdown. StartCounting shows the parent, plays its "3_count" animation and
 * restarts the Count coroutine. After 2.25 seconds CoutFinished hides the parent, resumes the game
 * and fades in. Hiden cancels the countdown early.
 */
using UnityEngine;
using System.Collections;
using System;

public class StartCounter : MonoBehaviour {
	
	public GameObject parent;
	
	public void StartCounting()
	{
		parent.SetActive(true);
		parent.transform.GetComponent<AnimationPlayer>().Play("3_count");
		// Stopping first keeps a repeated StartCounting from running two countdowns.
		StopCoroutine("Count");
		StartCoroutine("Count");
	}
	
	public void Hiden () 
	{
		StopCoroutine("Count");	
		parent.SetActive(false);
	}
	
	public void CoutFinished()
	{
		Hiden();
		
		GameUI.Instance.ResumeGameNow(true);
		
		GameUI.Instance.FadeColor(FadeType.FadeIn);
	}
	
	IEnumerator Count () 
	{	
		// The wait is measured with DateTime.Now, so it does not depend on Time.timeScale.
		DateTime waitTime = DateTime.Now.AddSeconds(2.25);
		while ( DateTime.Now < waitTime ) 
			yield return null;
		
		CoutFinished();
	}
}
