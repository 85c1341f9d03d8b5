/*
 * Returns the spline components under target, keeping linear ones when selectLines is set and
 * curved ones when selectCurved is set.
 */
using UnityEngine;
using System;

public class SelectSplinesOperation : SelectTargetForEditorOperation<SplineComponent>{
	public bool selectCurved;
	public bool selectLines;
	
	public override SplineComponent [] getElements() {
		SplineComponent [] s= target.GetComponentsInChildren<SplineComponent>();
		SplineComponent [] rt= new SplineComponent[s.Length];
		int j=0;
		foreach (SplineComponent sc in s) {
			if (sc.s.isLinear && selectLines) {
				rt[j++]=sc;
			} else if (!sc.s.isLinear && selectCurved) {
				rt[j++]=sc;
			} else {
				continue;
			}
		}
		// Trims the array, sized for every candidate, to the j entries kept.
		Array.Resize<SplineComponent>(ref rt,j);
		return rt;
	}
}
