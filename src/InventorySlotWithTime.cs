/*
 * Provides a slot whose counter shows a countdown instead of an item count. Add sets the time to
 * maxTime and plays the slot animation, and AnimationFinished then shows the counter and starts
 * the timer. While the timer is on and the game state is Playing, Update takes one second off each
 * real second and removes the slot at zero. Each extra item adds 10 seconds, and Decrease caps the
 * time left.
 */
using UnityEngine;

public class InventorySlotWithTime : InventorySlot {
	
	public Animation slotAnimation;
	
	public int maxTime;
	private int time;
	private float seconds;
	
	protected override void Start()
	{
		base.Start();
		
		// The counter stays hidden until AnimationFinished starts the timer.
		counterText.gameObject.SetActive(false);
		timerOn = false;
	}
	
	public override void Add(int slotId)
	{
		slotObj.SetActive(true);
		
		animation.Play("add_withTime");
		animation.Sample();
		
		count = 1;
		transform.localPosition = new Vector3(5f * slotId, 0f, 0f);
		this.slotId = slotId;
		
		time = maxTime;
		StartKogutAnimation();
	}
	
	public override void Remove()
	{
		if(slotAnimation != null){
			slotAnimation.animation.Stop();
		}
		
		counterText.gameObject.SetActive(false);
		timerOn = false;
		count = 0;
		
		base.Remove();
	}
	
	public override void Increase()
	{
		// Example: with maxTime 30, Add sets 30 and one Increase raises it to 40.
		time = time + 10;
		count++;
		SetTimeCounterText(time);
	}
	
	public override void Decrease()
	{
		count--;
		animation.Play("removeOne");
		
		// The cap is maxTime plus 10 for each item beyond the first, plus 1. Example: maxTime 30
		// and count 2 give a cap of 41, so 45 drops to 41.
		int timeCap = (count - 1)*10 + maxTime + 1;
		if(time > timeCap) {
			time = timeCap;
		}
		SetTimeCounterText(time);
	}
	
	private void StartKogutAnimation()
	{
		if(slotAnimation != null){
			slotAnimation.animation.Play();
		}
	}
	
	private void ResetTimeCounter()
	{
		counterText.gameObject.SetActive(true);
		// The first display shows maxTime, not the current time.
		counterText.Text = string.Format("0:{0}", maxTime);
		seconds = 0f;
		timerOn = true;
	}
	
	public void AnimationFinished()
	{
		ResetTimeCounter();
	}
	
	protected override void Update()
	{
		base.Update();
		if(timerOn && GameUI.Instance.GameState == GameState.Playing){
			
			seconds += Time.deltaTime;
			// Only one second is subtracted, so any fraction above 1 carries over to the next
			// count.
			if(seconds > 1f){
				seconds -= 1f;
				time--;
				
				if(time > 0){
					SetTimeCounterText(time);
				} else {
					Remove();
				}
			}
		}
	}
	private void SetTimeCounterText(int counterTime)
	{
		// Example: 42 shows "0:42" and 5 shows "0:05". Values of 60 and above print the whole
		// number after "0:".
		if(counterTime > 9) {		
			counterText.Text = string.Format("0:{0}", counterTime);
		}
		if(counterTime < 10) {
			counterText.Text = string.Format("0:0{0}", counterTime);
		}	
		counterText.animation.Play();
	}
}
