using UnityEngine;

public class AnimateSprite : MonoBehaviour {

	public float 	fps;					//klatki animacji na sekunde
	public int[] 	frames;					//ktore klatki i w jakiej kolejnosci
	public WrapMode	wrapMode;
	public SpriteTex sprite;				//jaki sprite animowac
		
	public int		frame;					//aktualna klatka
	public float	time;
	public float	length;
			
	/// <summary>
	/// length is frames × fps, so fps acts as seconds per frame: 4 frames at 0.1 give 0.4 s.
	/// </summary>
	void Start()
	{
		//znajdz sprite do animacji
		if(sprite == null)
			sprite = GetComponent<SpriteTex>();
			
		length = frames.Length*fps;
	}
	
	//oblicza aktualna klatke
	bool CalculateFrame(out int frame)
	{
		time += Time.deltaTime;

		if (time > length)
		{
			switch (wrapMode)
			{
			case WrapMode.Once:
			case WrapMode.Default: 
			{
				//zostań ostatnia klatka i event
				time = length;
				frame = frames.Length-1;
				return true;
			}
			case WrapMode.Loop:
			{
				//ustaw na poczatkowa klatke animacji
				while(time>length)
				{
					time -= length;
				}
				break;
			}
			case WrapMode.PingPong:
			{
				// time runs on over two lengths, forwards then back over the frames.
				time = Mathf.Repeat(time, length * 2);
				frame = Mathf.Clamp(Mathf.FloorToInt(frames.Length * Mathf.PingPong(time, length)/length), 0, frames.Length-1);
				return false;
			}
			case WrapMode.ClampForever:
			{
				if(time>length)
				{
					time = length;
				}
				break;
			}
			}
		}
		
		// Maps time onto a frame index: 4 frames, time 0.25 of length 0.4 gives index 2.
		frame = Mathf.Clamp(Mathf.FloorToInt(frames.Length * time/length), 0, frames.Length-1);
		
		return false;
	}
	
	void Update()
	{	
		bool finished = CalculateFrame(out frame);
		
        sprite.ChangeFrame(frames[frame], true);
		
		if(finished)
		{
			if (DebugType.Other) Debug.Log("[AnimateSprite] OnFinished");
			enabled = false;
		}
	}
}
