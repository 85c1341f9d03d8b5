using UnityEngine;

/// <summary>
/// Same extrusion, with heights taken from a terrain.
/// </summary>
public class ExtruderRectOnTerrain : ExtruderRect {
	public Terrain	terrain;
	
	public float incHeight;
	public bool	centralPointOnly;
	
	/*
	 * aggiunge alla lista di vertici, la creazione di un profilo rettangolare
	 * utilizzato per creare "rettangoli" sul terreno, ad es stadelle o recinzioni
	*/
	public override void vertices_CreateRectangleProfile(Vector3 [] v,ref int iv,Vector3 pMinXminY,Vector3 pMinXMaxY,Vector3 pMaxXMaxY,Vector3 pMaxXMinY,int numberOfLinesX) {
		Vector3 v1=(pMaxXMaxY-pMinXMaxY)/(numberOfLinesX-1);
		
		Vector3 cp=(pMinXminY+pMaxXMinY)/2;
		//prendo l'incremento
		Vector3 sampleIncrement=Vector3.zero;
		if (terrain!=null) {
			if (centralPointOnly) {
				// centralPointOnly lifts the whole ring by the terrain height at its bottom
				// centre; otherwise each vertex is set to the terrain height under it, plus the
				// terrain's y and incHeight.
				sampleIncrement.y=terrain.SampleHeight(cp)+terrain.GetPosition().y+incHeight;
			} else {
				sampleIncrement.y=terrain.GetPosition().y+incHeight;
			}
		}
		else {
			sampleIncrement.y=incHeight;
		}
		//il bordo a 
		v[iv]=pMinXminY+sampleIncrement;
		if (!centralPointOnly && terrain!=null) {
			v[iv].y=terrain.SampleHeight(v[iv])+sampleIncrement.y;
		}
		iv++;
		//il bordo normale
		for (int i=0;i<numberOfLinesX;i++) {
			v[iv]=pMinXMaxY+v1*i+sampleIncrement;
			if (!centralPointOnly && terrain!=null) {
				v[iv].y=terrain.SampleHeight(v[iv])+sampleIncrement.y;
			}
			iv++;
		}
		//il bordo b
		v[iv]=pMaxXMinY+sampleIncrement;
		if (!centralPointOnly && terrain!=null) {
			v[iv].y=terrain.SampleHeight(v[iv])+sampleIncrement.y;
		}
		iv++;
	}
}
