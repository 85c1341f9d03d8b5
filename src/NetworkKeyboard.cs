/*
 * Collects one player's keyboard state and mouse offset and streams them over the network. On the
 * owning instance, or in a standalone game, OnGUI records key presses and releases, and Update
 * accumulates a clamped mouse offset while the game is playing. OnSerializeNetworkView then sends
 * only the keys changed since the last send. Remote copies apply what they receive to
 * fromServerInput. keyDown and mousePosition read local or received state depending on ownership,
 * so game objects query any player's keyboard the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkKeyboard : MonoBehaviour 
{
	public static NetworkKeyboard instance = null;
	public NetworkBase.ConnectionType connectionType;
    public bool sending = false;
	
	Dictionary<KeyCode,bool> localInput = new Dictionary<KeyCode,bool>();
	Vector3 localMousePosition = new Vector3();
    
	Dictionary<KeyCode, bool> fromServerInput = new Dictionary<KeyCode, bool>();
    Vector3 fromServerMousePosition = new Vector3();
	
	Dictionary<KeyCode,bool> changedInput = new Dictionary<KeyCode,bool>();
	
	public Vector2 sensitivity = new Vector2(0.8f, 0.8f);
	public Vector2 range = new Vector2(20, 20);
	public Vector2 maxSpeed = new Vector2(400, 400);
	
	// Use this for initialization
	void Start ()
	{
		networkView.observed = this;
		connectionType = NetworkBase.instance.connectionType;
		DontDestroyOnLoad(transform);
		
		if(networkView.isMine)
		{
			// Only the owned keyboard claims the static instance; a second owned copy destroys
			// itself across the network.
			if(instance!=null)
			{
				Network.Destroy(gameObject);
				return;
			}
			instance = this;
		}
	}
	
	void OnGUI()
	{
		if(NetworkBase.instance.connectionType != NetworkBase.ConnectionType.StandAlone && !networkView.isMine)
		{
			return;	
		}
		
		Event c = Event.current;
		if(c.isKey)
		{
			if(c.type == EventType.KeyDown)
			{
				localInput[c.keyCode] = true;
				// changedInput keeps only the latest state per key, so a press and release between
				// two sends goes out as one "false".
				changedInput[c.keyCode] = true;
			}
			else
			{
				localInput[c.keyCode] = false;
				changedInput[c.keyCode] = false;
			}
		}
	}
	
	void Update () 
	{
		if(EscScreen.instance!=null && MsgBox.instance!=null && !EscScreen.instance.showing && !EscScreen.instance.showingOption && !MsgBox.instance.showing)
		{
			
		}
		
		if(BaseController.c.status != GameStatusEnum.gamePlaying)
		{
			return;
		}				

		// Example: an axis value of 5 with sensitivity 0.8 adds 4 per frame until the offset
		// reaches the clamp of plus or minus 20.
		float cx = Input.GetAxis("Mouse X") * sensitivity.x;
		float cy = Input.GetAxis("Mouse Y") * sensitivity.y;
	
		localMousePosition.x+=cx;
		localMousePosition.y+=cy;
		
		localMousePosition.x = Mathf.Clamp(localMousePosition.x, -range.x, range.x);
		localMousePosition.y = Mathf.Clamp(localMousePosition.y, -range.y, range.y);
	}
	
	public bool keyDown(KeyCode c)
	{
		
		if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone || networkView.isMine)
		{
			// Keys never seen read as not pressed.
			if(!localInput.ContainsKey(c))
			{
				return false;
			}

			return localInput[c];
		}
		else
		{
			if(!fromServerInput.ContainsKey(c))
			{
				return false;
			}	

			return fromServerInput[c];
		}
	}
	
	public Vector3 mousePosition
	{
		get
		{
			if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone || networkView.isMine)
			{
				return localMousePosition;
			}
			else
			{
				return fromServerMousePosition;
			}
		}
	}
    
    private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		int keyEnumCode = 0;
		int len = 0;
		int i=0;
		bool bv = false;
		
        sending = stream.isWriting;
		if(stream.isWriting)
		{
			stream.Serialize(ref localMousePosition);
			
			// Wire format: mouse vector, change count, then key code and state pairs. The set of
			// changes is emptied once sent.
			len = changedInput.Count;
			stream.Serialize(ref len);

			foreach(KeyValuePair<KeyCode,bool> k in changedInput)
			{
				keyEnumCode = (int)k.Key;
				stream.Serialize(ref keyEnumCode);

				bv = k.Value;
				stream.Serialize(ref bv);
			}
			changedInput.Clear();
		}
		else
		{
			// On the receiving side changedInput holds the latest received changes.
			// fromServerInput keeps every key's last known state.
			changedInput.Clear();
			stream.Serialize(ref fromServerMousePosition);
			
			stream.Serialize(ref len);
			// Rejects a negative count or one larger than the number of KeyCode values before
			// looping, so a bad count cannot drive a long read.
			if(len < 0 || len > System.Enum.GetValues(typeof(KeyCode)).Length)
			{
				return;
			}
			for(i=0;i<len;i++)
			{
				stream.Serialize(ref keyEnumCode);
				stream.Serialize(ref bv);
				fromServerInput[(KeyCode)keyEnumCode] = bv;
				
				changedInput[(KeyCode)keyEnumCode] = bv;
			}
		}
	
    }
}
