/*
 * Builds the byte grid of a StreetColliderMap from the meshes under a root. doOperation takes the
 * map from the target, and prepareData sizes it and places it over the meshes' bounds, filling
 * every cell with MaxValue. DrawMesh.drawMeshes then calls drawTrangle for each triangle, which
 * writes a byte parsed from the object's name into the covered cells.
 */
using UnityEngine;

public class StreetMapColliderCreate : EditorOperator 
{
    public int dimX;
    public int dimZ;

    [HideInInspector]
	public StreetColliderMap streetMap;
    public string startsWith;
	DrawMesh.MeshBorderData borderData = new DrawMesh.MeshBorderData();
	DrawMesh.BorderPoints bp = new DrawMesh.BorderPoints();
	public void prepareData(Transform main)
	{
        streetMap.dimX = dimX;
        streetMap.dimZ = dimZ;
		streetMap.bitDimX = (int) Mathf.Log(this.dimX, 2);
        streetMap.bitDimZ = (int) Mathf.Log(this.dimZ, 2);
        
        Bounds bound = BoundUtilsMesh.boundsFronMeshVertices(main);
        
		Debug.Log(bound);
		// Grows the bounds by 1 in total on x and z, half on each side.
		bound.Expand(new Vector3(1,0,1));
		// Scales the map so that one local unit spans one grid cell, which getColliderMapValue
		// relies on.
		streetMap.transform.localScale = new Vector3(bound.size.x/dimX,bound.size.y,bound.size.z/dimZ);
		// Center minus extents is the minimum corner, so local (0,0,0) sits at the bounds corner.
		streetMap.transform.position = bound.center - bound.extents; 

        streetMap.map = new byte[dimX * dimZ];

        for(int i=0; i < dimX*dimZ;i++)
        {
            // MaxValue marks a cell that no triangle has covered.
            streetMap.map[i] = byte.MaxValue;
        }

        bp.clear();
	}
	public void drawTrangle (Vector3 vh1, Vector3 vh2, Vector3 vh3, Mesh meshToRender,
								Transform destination, Transform objectToRender, Object data)
	{	
		int cantOnTriangle = DrawMesh.storeTriangleBorder(vh1,vh2,vh3,borderData);
		
		if(cantOnTriangle ==0){
			return;
		}
        byte[] map = streetMap.map;
        byte b = 0;
        string name = objectToRender.name;
        // With startsWith "st", an object named "st12" gives 12; if the name fails to parse, b is
        // 0.
        name = name.Replace(startsWith, string.Empty);
        byte.TryParse(name, out b);
		bp.addPoints(borderData);
			
		Vector3[] borderMin = borderData.borderMin;
		Vector3[] borderMax = borderData.borderMax;


		int startOfZLine;
		int rowOffset = dimX*borderData.minZ;
		for(startOfZLine =borderData.minZ; startOfZLine <=borderData.maxZ; startOfZLine++,rowOffset+= dimX)
		{
			int startOfLine = (int)borderMin[startOfZLine].x;
			int endOfLine =(int) borderMax[startOfZLine].x;
			int n=rowOffset+startOfLine;
			int last = rowOffset+endOfLine;
            // Each row is filled from its left border cell through its right border cell
            // inclusive, and later triangles overwrite earlier ones.
            for (; n < last; n++)
            {
                map[n] = b;  
            }
            map[n] = b;	
		}

	}

    public override void doOperation(Transform mainTransform, Transform target) 
    {
        streetMap = target.GetComponent<StreetColliderMap>();
        prepareData(mainTransform);
		DrawMesh.DrawTriangleFunction dtf = new DrawMesh.DrawTriangleFunction(this.drawTrangle);
		DrawMesh.drawMeshes(mainTransform, target, null, dtf);
    }
}
