/*
 * Builds one world-space box around every vertex of the meshes held by MeshFilter components on
 * container and its children, converting each vertex with its own filter's transform; with no
 * vertices found, a default zero box is returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoundUtilsMesh
{
    public BoundUtilsMesh ()
    {
    }
    public static Bounds boundsFronMeshVertices(Transform container){
        
        MeshFilter[] meshes=container.GetComponentsInChildren<MeshFilter>();
         
        List<Vector3> points = new List<Vector3>();
        foreach(MeshFilter meshF in meshes )
        {
            Mesh m=meshF.mesh;
            
            if(m==null)
                continue;
            
            Transform t  = meshF.transform;
            
            Vector3[] vertices = m.vertices;
            
            foreach(Vector3 v in vertices)
            {                
                // Vertices are local to each filter's transform, so they are moved to world space
                // first.
                Vector3 toAdd= t.TransformPoint(v);
                points.Add(toAdd);
            }    
        }
        

        Bounds b = new Bounds();
        if(points.Count ==0)            
            return b;
        
        b = BoundUtils.boundFromVectors (points);
        
        return b;
    }



}
