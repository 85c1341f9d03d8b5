using UnityEngine;
using System;

/// <summary>
/// Builds a rectangular-profile mesh along each spline, e.g. kerbs or fences, then runs its own
/// step list.
/// </summary>
public class ExtruderRect : EditorOperator {
	public string suffix;
	public 	float 	dimX;
	public 	float 	dimY;
	public 	float 	offsetX;
	public 	float 	offsetY;
	
	public  Transform	objToUse;
	
	public int numberOfZLines;
	public int numberOfXLines;
	private float previousZDepth;
	private float heightFromTop;
	
	public override void doOperation (Transform argument,Transform target)
	{
		//inizio resettando il depth
		previousZDepth=0;
		//mi prendo i selectors eventuali
		SplineComponent [] sc;
		SelectTargetForEditorOperation<SplineComponent> s= GetComponent<SelectTargetForEditorOperation<SplineComponent>>();
		if (s==null) {
			sc=argument.GetComponentsInChildren<SplineComponent> ();
		} else {
			sc=s.getElements ();
		}

		foreach (SplineComponent spl in sc) {
			Transform t=(Transform)Instantiate(objToUse,Vector3.zero,Quaternion.identity);
			t.parent=target;
			t.name = spl.transform.name;
			createElement (t,spl.s);
		}
		
		base.doOperation (null,null);
	}

	/*
	 * aggiunge alla lista di vertici, la creazione di un profilo rettangolare
	 * utilizzato per creare "rettangoli" sul terreno, ad es stadelle o recinzioni
	*/
	public virtual void vertices_CreateRectangleProfile(Vector3 [] v,ref int iv,Vector3 pMinXminY,Vector3 pMinXMaxY,Vector3 pMaxXMaxY,Vector3 pMaxXMinY,int numberOfLinesX) {
		// Needs numberOfLinesX of at least 2 to avoid dividing by zero. Writes numberOfLinesX+2
		// vertices: one bottom corner, the top line, the other bottom corner.
		Vector3 v1=(pMaxXMaxY-pMinXMaxY)/(numberOfLinesX-1);
		
		v[iv++]=pMinXminY;
		for (int i=0;i<numberOfLinesX;i++) {
			v[iv++]=pMinXMaxY+v1*i;
		}
		v[iv++]=pMaxXMinY;
	}
	
	/// <summary>
	/// Writes two triangles (six indices) for a quad; reverse flips the winding and so the facing
	/// side.
	/// </summary>
	private void createTriangle(int [] t,ref int it,int minXminY,int minXmaxY,int maxXmaxY,int maxXminY,bool reverse) {
		//inversione normali
		if (!reverse) {
		t[it++]=minXminY;
		t[it++]=minXmaxY;
		t[it++]=maxXmaxY;
		
		t[it++]=minXminY;
		t[it++]=maxXmaxY;
		t[it++]=maxXminY;
		} else {
		t[it++]=maxXmaxY;
		t[it++]=minXmaxY;
		t[it++]=minXminY;		
		
		t[it++]=maxXminY;
		t[it++]=maxXmaxY;
		t[it++]=minXminY;		
		}
	}
	
	private void createElement(Transform element,Spline s) {
		element.name=suffix+element.name;
		MeshFilter mf=element.GetComponent<MeshFilter>();
		Mesh m= new Mesh();
		mf.mesh=m;
		Vector3 p0=new Vector3();
		Vector3 p1=new Vector3();
		Vector3 p2=new Vector3();
		Vector3 p3;
		// Each ring has numberOfXLines+2 vertices, e.g. 10 rings of 4 lines give 60.
		int totLen=numberOfZLines*(2+numberOfXLines);
		// Per ring gap: top quads, 2 side quads, 2 triangles each; plus 4 triangles for the two
		// end caps.
		int numOfTriangles=(numberOfZLines-1)*((numberOfXLines-1)*2+2+2)+4;
		Vector3 [] v=new Vector3[totLen];
		int [] t=new int[numOfTriangles*3];
		int currVLen=0;
		Vector3 prcP1=new Vector3();
		
		//campionamento per calcolo di spessore curva
		// One value per ring, plus the one the last ring reads past its end.
		float [] curveModula=new float [numberOfZLines+1];
		
		for (int n=0;n<numberOfZLines;n++) {
			// Samples the spline from 0 to 1 inclusive; needs at least two rings.
			float zPos=n/((float)(numberOfZLines-1));
			p0=s.fWithOffset(zPos,offsetX,offsetY);			
			p1=s.fWithOffset(zPos,offsetX,offsetY+dimY);
			p2=s.fWithOffset(zPos,offsetX+dimX,offsetY+dimY);
			p3=s.fWithOffset(zPos,offsetX+dimX,offsetY);
			
			//ricalcolo curveModula
			if (n==0) {
				curveModula[n]=0;
			} else {
				Vector3 center = (p1+p2)/2;
				// V grows with the distance the top centre moved, divided by 128, so texture
				// stretches with length.
				curveModula[n]=(prcP1-center).magnitude/128;
			}
			
			prcP1=(p1+p2)/2;
						
			vertices_CreateRectangleProfile(v,ref currVLen,p0,p1,p2,p3,numberOfXLines);
		}
		
		//calcolo del u
		//la lunghezza totale del contorno
		float xstart,numXLinesSegmLen;
		//lunghezza totale del contorno
		float p0_p1=(p0-p1).magnitude;
		float p1_p2=(p1-p2).magnitude;
		// The U contour is side, top, side, with both sides taken as the left side length.
		float totLenContour=p0_p1+p1_p2+p0_p1;
		//calcolo delle posizioni
		xstart=p0_p1/totLenContour;
		numXLinesSegmLen=p1_p2/totLenContour/(numberOfXLines-1);
		//creo l'array
		Vector2 [] uv= new Vector2[v.Length];
		int ln=1+numberOfXLines+1;
		for (int j=0;j<numberOfZLines;j++) {
			int startIndex=j*ln;
			uv[startIndex]=new Vector2(0,previousZDepth);
			//costruisco i vertici della superficie
			for (int i=0;i<numberOfXLines;i++) {
				uv[startIndex+1+i]=new Vector2(xstart+numXLinesSegmLen*i,previousZDepth);
			}
			uv[startIndex+1+numberOfXLines]=new Vector2(1,previousZDepth);
			//aumento la depth
			previousZDepth+=curveModula[j+1];
		}

		int currTLen=0;
		//coperture
		createTriangle (t,ref currTLen,0,1,ln-2,ln-1,false);
		createTriangle (t,ref currTLen,currVLen-1,currVLen-2,currVLen-1-numberOfXLines,currVLen-2-numberOfXLines,false);

		for (int j=0;j<numberOfZLines-1;j++) {
			int startIndex=j*ln;
			int endLateral=startIndex+ln-1;
			createTriangle (t,ref currTLen,startIndex,startIndex+1,startIndex+1+ln,startIndex+ln,true);
			createTriangle (t,ref currTLen,endLateral,endLateral-1,endLateral-1+ln,endLateral+ln,true);
			for (int i=0;i<numberOfXLines-1;i++) {
				int index=startIndex+1+i;
				createTriangle (t,ref currTLen,index,index+ln,index+ln+1,index+1,false);
			}
		}
		m.vertices=v;
		m.triangles=t;
		m.uv=uv;
		
		//ricalcolo le normali
		Vector3 [] normals=new Vector3 [m.vertices.Length];
		for (int i=0;i<numberOfZLines;i++) {
			for (int j=0;j<2+numberOfXLines;j++) {
				int index=((2+numberOfXLines)*i)+j;
				Vector3 c=v[index];
				Vector3 p;
				if (j==1+numberOfXLines) {p=v[index-1];} else {p=v[index+1];}
				Vector3 f;
				// The neighbour is the same vertex of the next ring (the last ring uses the previous
				// one); normals are flipped to point up.
				if (index+2+numberOfXLines<normals.Length) {
					f=v[index+2+numberOfXLines];
				} else {
					f=v[index-2-numberOfXLines];
				}
				Vector3 normal = Vector3.Cross(p-c,f-c);
				normal.Normalize();
				if (normal.y<0) {
					normal=-normal;
				}
				normals[index]=normal;
			}			
		}
		m.normals=normals;
		//fine calcolo normali
		
		m.Optimize();
		m.RecalculateBounds();
		
		mf.mesh=m;
		
		MeshCollider mc= (MeshCollider)(element.gameObject.GetComponent(typeof(MeshCollider)));
		if (mc!=null) {
			mc.name=element.name;
			mc.sharedMesh=m;
			mc.convex=false;
		}
	}
}
