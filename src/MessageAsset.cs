/*
 * ScriptableObject resource whose Messages list Language.Load copies into its table.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageAsset : ScriptableObject
{	
	public List<Message> Messages;	
	
	public void Initialize()
	{
	}
}
