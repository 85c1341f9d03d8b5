/*
 * Edit-mode settings for a street mesh: width, factor, open flag, destination, ordered
 * StreetElement list and build counters.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class StreetMesh : MonoBehaviour
{
    public float factor;
    public bool isOpen;
	public float roadWidth;

	public Transform destinationObj;
	public List<StreetElement> elements = new List<StreetElement>();
	public int buildSequence =1;
	public int currentEditingElement = -1;


}
