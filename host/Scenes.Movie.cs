using System;
using UnityEngine;

public static partial class Scenes
{
	public static void Movie(int n)
	{
	}

}
