/*
 * Copies a Unity terrain's heightmap into flat arrays, overlays the nonzero values of workingMap,
 * can smooth the cells around given point lists with a weighted 7x7 kernel, and writes the result
 * back. The call order is: getData loads fMap and the sizes, then prepareWoringMaps allocates both
 * flat maps. setTerrainData or setTerrainDataAndSmooth then rebuilds terrainMap from fMap,
 * overlays the working cells, optionally smooths, and pushes the heights with SetHeights. The flat
 * index of cell (x,z) is x*dimX+z.
 */
using UnityEngine;

public class TerrainHelper  {
	public int dimX;
	public int dimZ;
	public float[,] fMap;
	public float[] workingMap;
	public float[] terrainMap;

	public int bitDimX;
	public int bitDimZ;

	public Terrain t;

	/// <summary>
	/// A row-major 7x7 weight grid, in the same order as getOffsets, peaking at 1 in the centre
	/// entry.
	/// </summary>
	public static float[] smoothValues = new float[49] {0.5f, 0.6f, 0.7f, 0.8f, 0.7f, 0.6f, 0.5f,
		0.6f, 0.7f, 0.8f, 0.8f, 0.8f, 0.7f, 0.6f,
		0.6f, 0.7f, 0.8f, 0.9f, 0.8f, 0.7f, 0.6f,
		0.6f, 0.8f, 0.9f, 1, 0.9f, 0.8f, 0.6f,
		0.6f, 0.75f, 0.85f, 0.9f, 0.8f, 0.7f, 0.6f,
		0.6f, 0.7f, 0.8f, 0.8f, 0.8f, 0.7f, 0.6f,
		0.5f, 0.6f, 0.7f, 0.8f, 0.7f, 0.6f, 0.5f};

	/// <summary>
	/// Filled once by the static constructor; dividing by it turns the weighted sum into an
	/// average.
	/// </summary>
	public static float sumSmoothValues = 0;
	
	static TerrainHelper() {
		foreach(float el in smoothValues) {
			sumSmoothValues+=el;
		}
	}


	public void getData(Terrain th) {
		t = th;
		var td = t.terrainData;
		
		// For a heightmapWidth of 513, dimX is 512 and bitDimX is 9, the floor of log2.
		dimX = td.heightmapWidth-1;
		dimZ = td.heightmapHeight-1;
		
		fMap = td.GetHeights(0, 0 , dimX, dimZ);
		bitDimX = (int) Mathf.Log(dimX,2f);
		bitDimZ = (int) Mathf.Log(dimZ,2f);

	}
	

	public void prepareWoringMaps() {

		workingMap = new float[dimX*dimZ];
		terrainMap = new float[dimX*dimZ];

	}

	public void terrainDataToMap(float[] map) {
		for(int x = 0; x<dimX;x++) {
			int dataPosX = x * dimX;
			for(int z=0; z<dimZ; z++) {
				map[dataPosX] = fMap[x,z];
				dataPosX++;
			}
		}
	}

	public void terrainDataToTerrainMap() {
		terrainDataToMap (terrainMap);
	}

	public void workinMapToTerrainMap() {
		int a = 0;
		for(a=0; a<workingMap.Length; a++) {
			// Zero marks a working cell with no value, which leaves terrainMap as it is.
			if(workingMap[a] == 0) {
				continue;
			}
			terrainMap[a] = workingMap[a];
		}
	}

	public void setTerrainDataAndSmooth(DrawMesh.BorderPoints bp) {
		// terrainMap is rebuilt from fMap before the overlay, so smoothing reads terrain heights
		// beside the overlaid cells.
		terrainDataToTerrainMap ();
		workinMapToTerrainMap ();
		smoothTerrainMap (bp);
		setTerrainData (terrainMap);
	}

	public void setTerrainData(DrawMesh.BorderPoints bp) {
		terrainDataToTerrainMap ();
		workinMapToTerrainMap ();
		setTerrainData (terrainMap);
	}

	/// <summary>
	/// Changes only fMap; the terrain changes when setTerrainData later calls SetHeights.
	/// </summary>
	public void flattenMap(float h) {
		int x = 0;
		int z = 0;
		for(x = 0; x<dimX; x++) {
			for(z=0; z<dimZ; z++) {
				fMap[x,z] = h;
			}
		}
	}

	public void setTerrainData (float[] mapData) {
		
		int x=0;
		int z=0;
		int cPos = 0;
		float el;
		for(x=0; x<dimX; x++) {
			cPos = x*dimX;
			for(z=0; z<dimZ;z++,cPos++) {
				el = mapData[cPos];
				// Heights of 0.001 or below are skipped, so those cells keep fMap's current value.
				if(el <=  0.001f) {
					continue;
				}
				fMap[x,z] = el;
			}
		}
		// fMap is written back whole, which also keeps heights from earlier calls in fMap for the
		// next rebuild.
		t.terrainData.SetHeights(0, 0, fMap);
	}
	
	public void workingMapToTerrainData() {
	
		setTerrainData (workingMap);
	}

	/// <summary>
	/// Gives offsets for a 7x7 window with a row stride of dimX. With dimX 512, the top-left offset
	/// is -1539.
	/// </summary>
	public int[] getOffsets() {
		int oTwoRows = (dimX << 1) + dimX;
		int oRow = (dimX << 1);
		int oRow1 = dimX;
		int oCurrentRow = 0;
		
		int[] offsets = new int[49] {-oTwoRows-3,-oTwoRows-2,-oTwoRows-1,-oTwoRows,-oTwoRows+1,-oTwoRows+2,-oTwoRows+3,
			-oRow-3,-oRow-2,-oRow-1,-oRow,-oRow+1,-oRow+2,-oRow+3,
			-oRow1-3,-oRow1-2,-oRow1-1,-oRow1,-oRow1+1,-oRow1+2,-oRow1+3,
			-oCurrentRow-3,-oCurrentRow-2,-oCurrentRow-1,-oCurrentRow,-oCurrentRow+1,-oCurrentRow+2,-oCurrentRow+3,
			oRow1-3,oRow1-2,oRow1-1,oRow1,oRow1+1,oRow1+2,oRow1+3,
			oRow-3,oRow-2,oRow-1,oRow,oRow+1,oRow+2,oRow+3,
			oTwoRows-3,oTwoRows-2,oTwoRows-1,oTwoRows,oTwoRows+1,oTwoRows+2,oTwoRows+3
		};
		return offsets;
	}

	/// <summary>
	/// Each point's cell and its 48 neighbours get the kernel-weighted average of terrainMap,
	/// except cells painted in workingMap. The update is in place, so cells smoothed earlier feed
	/// later ones.
	/// </summary>
	public void smoothTerrainMap(Vector3[] vs) {
		int cPos = 0;
		int x  =0;
		int z = 0;
		
		int[] offsets = getOffsets ();
		
		foreach( Vector3 a in vs ) {
			
			x = (int)a.x;
			z = (int)a.z;
			
			int al = offsets.Length;
			
			for(int i = 0; i<al; i++) {
				
				cPos = x+(z << bitDimX);
				
				cPos += offsets[i];
				
				// Cells past the map's ends are not smoothed.
				if(cPos < 0 || cPos >= workingMap.Length || workingMap[cPos] != 0) {
					continue;
				}
				
				float el = 0f;
				
				for(int j=0; j<al; j++) {
					
					int new_cPos = cPos + offsets[j];
					// Neighbours past the map's ends count as the cell itself.
					if(new_cPos < 0 ||new_cPos >= workingMap.Length) {
						new_cPos = cPos;
					}
					el += terrainMap[new_cPos]*smoothValues[j];
				}
				el/=sumSmoothValues;
				terrainMap[cPos] = el;
			}
		}
		
	}


	
	/// <summary>
	/// The lists are smoothed in order, so later lists see the results of earlier ones.
	/// </summary>
	public void smoothTerrainMap(DrawMesh.BorderPoints bp) {
		
		foreach(Vector3[] el in bp.data) {
			smoothTerrainMap(el);
		}
	}

	

	
}
