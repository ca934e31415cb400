using System;
using UnityEngine;

public static partial class Scenes
{
	public static void MiniLevel(int n)
	{
	}

	public static void LevelTester()
	{
	}

}
