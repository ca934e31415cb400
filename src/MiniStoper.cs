/*
 * Counts seconds in a coroutine that adds or subtracts deltaTime each frame unless paused,
 * starting from the value given to Play. The getters split the float into minutes, seconds and
 * hundredths, e.g. 83.25 gives 01:23:25, while GetVal returns the raw value, which has no lower
 * bound when counting down.
 */
using UnityEngine;
using System.Collections;

public class MiniStoper : MonoBehaviour {
	
	public enum CountDir
	{
		CountUp,
		CountDown
	}
	
	bool pause = false;
	float timer;	
	CountDir counddir ;
	
	public void Pause( bool pause ) {	
		if( pause != this.pause ) {
			this.pause = pause ;
		}
	}
	
	public void Play( int iniMinute = 0, int iniSecond = 0, CountDir countScheme = CountDir.CountUp )
	{
		counddir = countScheme ;
		timer = iniMinute*60+iniSecond ;
		// Restarting by name keeps one TimeLoop per stopper.
		StopCoroutine("TimeLoop");
		StartCoroutine("TimeLoop");
	}
	
	public void AddSeconds(int iniSeconds)
	{
		timer += iniSeconds ;
	}
	
	public void Stop()
	{
		// The value is kept, so GetVal still reads the final time.
		StopCoroutine("TimeLoop");
	}
	
	public int GetMinutes {
		get {			
			return Mathf.FloorToInt( timer/60 ) ;
		}
	}

	public int GetSeconds {
		get {
			return Mathf.FloorToInt( timer-(GetMinutes*60) );
		}
	}
	
	public float GetMiliSeconds {
		get {
			return (timer-(GetMinutes*60) - GetSeconds)*100 ;
		}
	}

	public string GetTimeString {
		get {
			return string.Format("{0:00}:{1:00}", GetMinutes, GetSeconds);
		}
	}
	
	public string GetTimeExtendedString {
		get {
			// Hundredths are a float, so the 00 format rounds rather than truncates.
			return string.Format("{0:00}:{1:00}:{2:00}",GetMinutes,GetSeconds,GetMiliSeconds);
		}
	}
	
	public float GetVal {
		get {
			return timer ;
		}
	}
	
	IEnumerator TimeLoop()
	{
		while(true)
		{
			if(!pause)
			{
				if(counddir == CountDir.CountUp)
					timer += Time.deltaTime ;
				else
					timer -= Time.deltaTime ;
			}
			yield return 0;
		}
	}
}
