/*
 * Per-slot record linking a network player to its keyboard, name and network views.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkPlayerExt 
{
	public NetworkPlayer player;
	public NetworkKeyboard keyboard;

	public string playerName;
	
	public Dictionary<NetworkView,bool> objectToDestroy = new Dictionary<NetworkView, bool>();

	public NetworkPlayerExt()
	{
	}
}
