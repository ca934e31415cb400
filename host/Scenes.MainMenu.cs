using System;
using UnityEngine;

public static partial class Scenes
{
	public static void MainMenu()
	{
	}

	public static void Loading()
	{
	}

}
