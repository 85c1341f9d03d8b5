using UnityEngine;

/// <summary>
/// Places numberOfObjectToPlace copies evenly by length along the chained splines.
/// </summary>
public class PlaceObjectsOnSpline : EditorOperator {
	public Vector3 						rotation;
	public Quaternion 					qBase;
	public Vector2 						offset=new Vector2();
	public 	float 						offsetStart=0;//offset in percentuale rispetto all'origine 

	public int 							numberOfObjectToPlace;
	public Transform 					objToPlace;

	public string						prefix;
	
	public Terrain						terrain;//corregge l'altezza rispetto al terreno

	public override void doOperation (Transform argument,Transform target)
	{
		//qua i calcoli sono fissi, mi creo il quaternione di riferimento
		qBase=Quaternion.Euler (rotation);
		//mi prendo i selectors eventuali
		SplineComponent [] sc;
		SelectTargetForEditorOperation<SplineComponent> s= GetComponent<SelectTargetForEditorOperation<SplineComponent>>();
		if (s==null) {
			sc=argument.GetComponentsInChildren<SplineComponent> ();
		} else {
			sc=s.getElements ();
		}
		
		//calcolo i vari offset delle spline
		int i;
		Spline [] allSpl=SplineComponent.getSplines (sc);
		Vector3 o = new Vector3 (offset.x,offset.y,0);
		for (i=0;i<allSpl.Length;i++) {
			// Clones before shifting by offset, so the source splines stay unchanged.
			allSpl[i]=allSpl[i].clone();
			allSpl[i].resize(o);
		}

		//calcolo la lunghezza totale delle spline		
		float totLen=0;
		foreach (Spline spl in allSpl) {
			spl.calculateLen ();
			totLen+=spl.len;
		}
		
		//calcolo l'incremento
		float inc=totLen/(numberOfObjectToPlace);
		//la lunghezza a cui mi sono spostato
		float currPos=offsetStart;
		//ricorda la y in rapporto all'origine
		float relY=allSpl[0].f (0.0f).y;
		//ciclo
		for (i=0;i<numberOfObjectToPlace;i++) {
			//prendo la spline da modificare
			Spline s2;
			float coeff;
			bool forward;
			Spline.getSplineAndCoeffFromLen(out s2,out coeff,out forward,currPos,allSpl);
			//mi preparo ad "incrementare"
			currPos+=inc;
			//prendo la posizione
			Vector3 pos=s2.f(coeff);
			if (terrain!=null) {
				// Terrain height is added to the terrain's own y to give a world height.
				pos.y=terrain.transform.position.y+terrain.SampleHeight(pos);
			}
			//mi calcolo la rotazione
			Quaternion newRot=s2.getMainQuaternion(coeff);
			//istanzio lo stradario
			Transform n=(Transform)Instantiate(objToPlace,pos,newRot*qBase);
			n.parent=target;
			n.name=prefix+i.ToString();
		}
		
		base.doOperation (null,null);
	}
}
