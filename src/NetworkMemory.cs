/*
 * A string dictionary whose indexer returns an empty string for missing keys and shares each write
 * through NetworkController. A server sends the write as a buffered RPC, a standalone game applies
 * it directly, and a client keeps it local only. The static input instance is the table that the
 * RPC writes into.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkMemory : Dictionary<string,string>
{
    public new string this[string key] 
	{
		get 
		{
			if(ContainsKey(key))
			{
				return base[key];
			}
			return string.Empty;
		}
		set 
		{
			if(NetworkController.instance!=null)
			{
				NetworkController.instance.setValueToNetworkInputDictionaryGeneral(key, value);
			}
			
			// The value is also stored locally, even when the controller already wrote it through
			// the RPC handler.
			base[key] = value;
		}
	}
	
	public static NetworkMemory input = new NetworkMemory();
}
