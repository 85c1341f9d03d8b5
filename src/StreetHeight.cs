using UnityEngine;

public class StreetHeight : MonoBehaviour
{
    public Transform sourceObj;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
