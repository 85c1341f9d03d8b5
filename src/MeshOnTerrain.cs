/*
 * Draws the triangles of every mesh under a root transform into the terrain's height map, keeping
 * the highest value per cell. drawOnTerrain takes the Terrain from the output transform, and
 * prepareData loads its data into th and points map at th.workingMap. DrawMesh.drawMeshes then
 * calls drawTrangle for each triangle, and th.setTerrainDataAndSmooth writes the result back using
 * the border points gathered on the way.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshOnTerrain : EditorOperator 
{
	[HideInInspector]
	public float[] map;
	public float heightToRemove;
	[HideInInspector]
	public Transform tsMainRoot;

	public string startWithMain;

	Terrain terrain;
	float maxHeight;
	TerrainHelper th = new TerrainHelper();
	DrawMesh.MeshBorderData borderData = new DrawMesh.MeshBorderData();
	DrawMesh.BorderPoints bp = new DrawMesh.BorderPoints();

	public void drawTrangle (Vector3 vh1, Vector3 vh2, Vector3 vh3, Mesh meshToRender,
								Transform destination, Transform ObjectToRender, Object data)
	{	
		int mapLenght = map.Length;
		int cantOnTriangle = DrawMesh.storeTriangleBorder(vh1,vh2,vh3,borderData);
		
		// A triangle that covers no grid rows adds nothing to the map or to the border points.
		if(cantOnTriangle ==0){
			return;
		}
		bp.addPoints(borderData);
			
		Vector3[] borderMin = borderData.borderMin;
		Vector3[] borderMax = borderData.borderMax;

		int startOfZLine;
		// Rows are dimX cells long, so the row offset starts at minZ times dimX and steps by dimX.
		int rowOffset = th.dimX*borderData.minZ;
		for(startOfZLine =borderData.minZ; startOfZLine <=borderData.maxZ; startOfZLine++,rowOffset+= th.dimX)
		{
			int startOfLine = (int)borderMin[startOfZLine].x;
			int endOfLine =(int) borderMax[startOfZLine].x;
			int n=rowOffset+startOfLine;
			int last = rowOffset+endOfLine;
			// Height starts at the row's left border height, lowered by heightToRemove, and rises
			// by increaseZonX for each cell to the right.
			float height = borderMin[startOfZLine].y -heightToRemove;
			float incTmp = borderData.increaseZonX;
			// This loop stops one cell short of the right border; that last cell takes the exact
			// right border height below.
			for(; n < last ; n++, height+=incTmp)
			{
				// Keeping the larger value lets overlapping triangles leave the highest surface.
				if(map[n] <height)
					map[n] = height;
			}
			height = borderMax[startOfZLine].y -heightToRemove;
			
			// Only the final cell of the row is range-checked.
			if(n < 0 || mapLenght <= n){
				print("Bound problem with: " + borderMin[startOfZLine] +" "+ borderMax[startOfZLine]);
			}
			else if(map[n] <height)
				map[n] = height;
		}

	}

	public bool checkMeshInside(Mesh m)
	{

		return true;
	}
	public void prepareData()
	{
		th.getData(terrain);
		bp.clear();
		// For example, a terrain 500 deep gives heightToRemove 0.002.
		heightToRemove = 1.0f/terrain.terrainData.size.z;
		th.prepareWoringMaps();
		map = th.workingMap;
		Vector3 heigthMapSizeRealWorld = terrain.terrainData.size;
		Bounds bound = BoundUtilsMesh.boundsFronMeshVertices(tsMainRoot);
		// Scales the terrain so that one local unit on x and z spans one height-map cell.
		terrain.transform.localScale = new Vector3(heigthMapSizeRealWorld.x/th.dimX,heigthMapSizeRealWorld.y,heigthMapSizeRealWorld.z/th.dimZ);
		terrain.transform.position = terrain.collider.bounds.min; 
		print(th.dimX + " " + th.dimZ + " " +th.dimX*th.dimZ);
	}
	public void drawOnTerrain(Transform mainRootToDraw,Transform output)
	{	
		terrain = output.GetComponent<Terrain>();
		tsMainRoot = mainRootToDraw;
		prepareData();
		DrawMesh.DrawTriangleFunction dtf = new DrawMesh.DrawTriangleFunction(this.drawTrangle);
		DrawMesh.drawMeshes(mainRootToDraw,output,null,dtf);
		
		th.setTerrainDataAndSmooth(bp);
	}
	public override void doOperation(Transform argument, Transform output)
	{
		drawOnTerrain(argument,output);
	}

}
