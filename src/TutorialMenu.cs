/*
 * Loops the menu's tutorial animations without end. Initialize hides every object, routes each
 * animation end event to TutorialEnded, puts zoomIOS into slot 13, and shows the first entry after
 * 0.5 seconds. Each end event hides the current entry, advances with wraparound, and shows the
 * next after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialMenu : MonoBehaviour {

	public List<GameObject> tutorialObj;
	
	public GameObject pcTutorial;
	
	public GameObject zoomPC;
	
	public GameObject zoomIOS;
	
	int tutorialIdx = 0;
	
	public void Initialize ()
	{
		pcTutorial.SetActive(false);
		zoomPC.SetActive(false);
		zoomIOS.SetActive(false);
		
		for (int i=0; i<tutorialObj.Count; i++)
		{
			tutorialObj[i].SetActive(false);
			// Assigning with = replaces any earlier handler, so calling Initialize again does not
			// stack events.
			tutorialObj[i].GetComponent<OnAnimationEvent>().SendEvent = new OnEvent(TutorialEnded);
		}
		zoomIOS.GetComponent<OnAnimationEvent>().SendEvent = new OnEvent(TutorialEnded);
		zoomPC.GetComponent<OnAnimationEvent>().SendEvent = new OnEvent(TutorialEnded);
		pcTutorial.GetComponent<OnAnimationEvent>().SendEvent = new OnEvent(TutorialEnded);
		
		tutorialIdx = 0;

		// The list needs at least 14 entries; slot 13 is overwritten by zoomIOS.
		tutorialObj[13] = zoomIOS;
		
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		yield return new WaitForSeconds(0.5f);
		tutorialObj[tutorialIdx].SetActive(true);
	}
	
	void TutorialEnded(int id)
	{
		StartCoroutine ("Wait");
	}
	
	IEnumerator Wait()
	{
		yield return null;
		// The one-frame wait lets the current animation event finish before its object is
		// deactivated.
		tutorialObj[tutorialIdx].SetActive(false);
		tutorialIdx++;
		
		// Wraps around: with 14 entries, index 13 advances to 14 and returns to 0.
		if (tutorialObj.Count == tutorialIdx)
			tutorialIdx = 0;
		
		yield return new WaitForSeconds(0.2f);
		tutorialObj[tutorialIdx].SetActive(true);
	}
}
