/*
 * Holds a byte grid of dimX by dimZ cells laid over the street area and publishes itself through
 * the static c. Start caches the transform and the base-2 logs of the sizes, and
 * getColliderMapValue uses them to turn a world point into a cell index. Setting toDebug paints
 * the grid once onto a child texture.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StreetColliderMap : MonoBehaviour {
    public static StreetColliderMap c;

    [HideInInspector]
    public Transform ctransform;

    public bool toDebug =false;
    [HideInInspector]
    public byte[] map;
    public int dimX;
    public int dimZ;
    public int bitDimX;
    public int bitDimZ;
	
	// Use this for initialization
	void Start ()
    {
        c = this;
        ctransform = transform;
        // The log is cut to an int, so row addressing by shift matches dimX only when it is a
        // power of two; 256 gives 8.
        bitDimX = (int) Mathf.Log(this.dimX, 2);
        bitDimZ = (int) Mathf.Log(this.dimZ, 2);
	}
    public byte getColliderMapValue(Vector3 p)
    {
        Vector3 posRelToMap = ctransform.InverseTransformPoint(p);
        // Points outside the grid return MaxValue, the same value as an empty cell.
        if (posRelToMap.x < 0 || posRelToMap.x >= dimX || posRelToMap.z < 0 || posRelToMap.z >= dimZ)
            return byte.MaxValue;

        int i = (int) posRelToMap.x;
        int j = (int)posRelToMap.z;
        // With dimX 256, local point (3.7, 2.2) gives i 3, j 2 and index 3 + 512 = 515.
        int index = i + (j << bitDimX);
        byte mapValue = byte.MaxValue;
        if(index < map.Length)
            mapValue = map[index];
        return mapValue;


    }
    void setDebugTexture(Transform t)
    {
        t.localScale = new Vector3(dimX, 1, dimZ);
        t.localPosition = new Vector3(dimX /2, 0, dimZ /2);
        Texture2D tex = new Texture2D(dimX, dimZ,TextureFormat.RGBA32,false);
        t.renderer.material.mainTexture = tex;
        Color[] colors= tex.GetPixels(0);
        for (int i =0; i < colors.Length; i ++)
        {
            // Pixels follow the map's row layout; MaxValue cells are drawn clear and all other
            // cells white.
            if (map[i] == byte.MaxValue)
            {
                colors[i] = Color.clear;
            }
            else
                colors[i] = Color.white;
        }
        tex.SetPixels(colors, 0);
        tex.Apply();

    }
	// Update is called once per frame
	void Update ()
    {
        if (!toDebug) return;
        // Clearing the flag makes the debug drawing run only once for each time it is set.
        toDebug =false;
        setDebugTexture(transform.FindChild("DebugStreetColliderMap"));
        MeshRenderer[] terrains = GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer terrain in terrains)
        {
			terrain.enabled=true;
        }
	}
}
