/*
 * Plays a level's tutorials in sequence. InstantiateTutorials loads prefabs chosen by level and
 * saved progress and parents them under parentObj. Show activates the first one. Each tutorial's
 * animation event calls TutorialEnded, and Wait then deactivates that tutorial and shows the next
 * after 0.2 seconds, or plays tut_hide after the last. The back collider or any key other than a
 * left mouse press or touch skips to the hide. isPlaying stays true from Show until the hide clip
 * has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Tutorial : MonoBehaviour {

	public List<GameObject> tutorialObj;
	
	public GameObject parentObj;
	
	public ButtonClass backCollider;
	
	private bool isPlaying = false;
	
	int tutorialIdx = 0;
	
	public void Initialize(int levelId)
	{
		// The list is rebuilt first, so the event handlers are attached only to this level's
		// instances.
		InstantiateTutorials(levelId);
		
		for (int i=0; i<tutorialObj.Count; i++)
			tutorialObj[i].GetComponent<OnAnimationEvent>().SendEvent += new OnEvent(TutorialEnded);
		
		backCollider.ButtonWasClicked += new ButtonClicked(SkipTutorial);
		
		Restart ();
		
		// Restart already clears isPlaying; this repeats it after the subscriptions.
		isPlaying = false;
	}
	
	public static bool IsBonusLevel(int levelId)
	{
		// Every fourth level is a bonus level: 4, 8, 12 and so on.
		if (levelId % 4 == 0)
			return true;
		return false;
	}
	
	public static int BonusLevelType(int levelId)
	{
		// Maps a level to an index from 0 to 11: level 8 gives 7, level 12 gives 12 - 1 = 11, and
		// level 16 gives 3.
		int type = levelId%12;
		
		if (type == 0)
			type = 12;
		
		return type-1;
	}
	
	void InstantiateTutorials (int levelId)
	{
		// A fresh list replaces the previous one; old instances are not destroyed here.
		tutorialObj = new List<GameObject>();
		
		// check if is first init
		if(MiniSceneManager.Instance && MiniSceneManager.Instance.whatNext == GameUIBase.WhatNext.ShowControls)
			AddTutorial (Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_17", 17)) as GameObject) as GameObject);		
		
		
		// Format strings with no placeholder ignore the extra argument, so those calls load one
		// fixed prefab.
		if(IsBonusLevel(levelId))
		{
			// BONUS tutorials
			int typeId = GamePlayerPrefs.level[BonusLevelType(levelId)].tutorialId;
			
			// Types 14 and 15 show Tutorial_13 followed by their own prefab; other bonus types
			// show Tutorial_16 only.
			if (typeId == 14 || typeId == 15)
			{
				AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_13",typeId)) as GameObject) as GameObject);
				AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_{0}",typeId)) as GameObject) as GameObject);
			}
			else
			{
				AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_16",typeId)) as GameObject) as GameObject);
			}
		}
		else
		// normal tutorials
		{
			// Index i stands for level i + 1. With levelId 3, indexes 0 to 2 are checked, and each
			// unfinished non-bonus level that has a tutorial id adds its tutorials.
			for(int i = 0; i < levelId; i++){
				if(GamePlayerPrefs.level[i].tutorialId > -1 && !GamePlayerPrefs.level[i].isFinished && !IsBonusLevel(i + 1)){
						int typeId = GamePlayerPrefs.level[i].tutorialId;
						
						if (typeId == 12)
						{
							// Type 12 shows the control-type prefab Tutorial_1_{ControlType} and
							// then Tutorial_3.
							AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_1_{0}", GamePlayerPrefs.ControlType)))as GameObject);
							AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_3",typeId)) as GameObject) as GameObject);
						}
						else if(typeId == 10)
						{
							AddTutorial(Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_10_IOS")) as GameObject);
						}
						else if (typeId == 13)
						{
							AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_13",typeId)) as GameObject) as GameObject);
							AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_16",typeId)) as GameObject) as GameObject);
						}
						else
						{
							AddTutorial(Instantiate(Resources.Load(string.Format("Prefabs/Tutorials/Tutorial_{0}",typeId)) as GameObject) as GameObject);
						}
				}
			}
		}
	}
	
	void AddTutorial(GameObject tutObj)
	{
		// A missing prefab or failed cast is skipped, so the list can be shorter than planned,
		// even empty.
		if (tutObj == null)
		{
			if(DebugType.Exception)
				Debug.LogError("[Tutorial] Instatiate tutorial fail!");
			return;
		}
		
		Vector3 pos = tutObj.transform.localPosition;
		
		tutObj.transform.parent = parentObj.transform;
		
		// Subtracting (-1, 0, 0) shifts the instance one unit toward +x: a prefab local x of 2
		// becomes 3.
		tutObj.transform.localPosition = pos - new Vector3(-1,0,0);
		tutorialObj.Add(tutObj);
	}
	
	void SkipTutorial(ButtonClass button)
	{		
		Hide ();
		// The collider stays off until Restart, so a second tap cannot start the hide again.
		backCollider.broadcastCollider[0].collider.enabled = false;
	}
	
	public void SkipControls ()
	{
		// Advances exactly as a finished tutorial would.
		StartCoroutine("Wait");
	}
	
	public void Restart()
	{
		for (int i=0; i<tutorialObj.Count; i++)
			tutorialObj[i].SetActive(false);
		
		parentObj.SetActive(false);
		
		tutorialIdx = 0;
		isPlaying = false;
		// Re-enables the back collider that SkipTutorial turns off.
		backCollider.broadcastCollider[0].collider.enabled = true;
	}
	
	public bool IsPlaing { get { return isPlaying; } }
	
	public void Show()
	{		
		parentObj.SetActive(true);
		
		parentObj.transform.localScale = Vector3.one;
		
		animation.Play("tut_show");
		animation.Sample();
		
		// Only the first tutorial is shown here; an empty list makes this index throw.
		tutorialObj[0].SetActive(true);
				
		isPlaying = true;
	}
	
	void Hide ()
	{
		// The check keeps a second skip from restarting tut_hide and starting another WaitForHide.
		if (!animation.IsPlaying("tut_hide"))
		{
			animation.Play("tut_hide");
			StartCoroutine("WaitForHide");
		}
	}
	
	IEnumerator WaitForHide ()
	{
		// WaitForSeconds runs on scaled time and waits for the tut_hide clip length.
		yield return new WaitForSeconds(animation["tut_hide"].length);
		isPlaying = false;
	}
	
	void Update ()
	{
		// A left mouse press or any touch does not skip; other keys do.
		if (Input.anyKeyDown && isPlaying)
			if (!Input.GetMouseButtonDown(0) && Input.touchCount == 0)
				SkipTutorial(null);
	}
	
	public void Shown ()
	{
	}
	
	public void Hiden () 
	{
		parentObj.SetActive(false);
		// Notifies GameUIBase after the parent is deactivated.
		GameUIBase.Instance.TutorialHiden();
	}
	
	void TutorialEnded(int id)
	{
		StartCoroutine ("Wait");
	}
	
	IEnumerator Wait()
	{
		// The one-frame wait runs the switch after the animation event has finished.
		yield return null;
		tutorialObj[tutorialIdx].SetActive(false);
		tutorialIdx++;
		
		// With three tutorials, the end of index 2 raises tutorialIdx to 3, which equals Count, so
		// the panel hides.
		if (tutorialObj.Count == tutorialIdx)
		{
			Hide();
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
			tutorialObj[tutorialIdx].SetActive(true);
		}
	}
}
