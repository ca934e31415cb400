/*
 * Serializable pair of message id and text, stored in MessageAsset lists.
 */
using UnityEngine;
using System;

[Serializable]
public class Message
{
	public string id;
	public string msg;
}
