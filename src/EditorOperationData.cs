/*
 * Serializable record of one editor step: whether it runs, its operation, argument and output.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorOperationData {
	public bool 			active=true;
	public EditorOperation 	function;
	public Transform 		argument;
	public Transform 		output;
}
