/*
 * Static helpers for Unity axis-aligned Bounds: building boxes from corners, points or other
 * boxes, overlap and containment tests with and without a tolerance, face and corner probes,
 * clamping points onto boxes, and growing or splitting boxes one face at a time. Face-wise
 * expansion uses a six-flag array laid out as min x, max x, min y, max y, min z, max z, which
 * expandBoundCoordinate and checkExpansionAgainstSizeAndEnv both read and clear in place.
 * Hierarchy helpers walk Transforms and colliders to build boxes in world or local space,
 * converting child boxes corner by corner. Several tests share the 0.01 constant tollerance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoundUtils
{
    /// <summary>
    /// Default slack, in world units, for the tolerant tests, for face and flat-axis detection, and
    /// for the guards against near-zero sizes and scales.
    /// </summary>
    public const float tollerance=0.01f;
	public BoundUtils ()
    {
    }
    /// <summary>
    /// The six unit axis directions, listed +x, -x, +z, -z, +y, -y; this order differs from the min
    /// x, max x, min y, max y, min z, max z layout of the expansion flag arrays.
    /// </summary>
    public static  Vector3[] expandDirections = new Vector3[6] { Vector3.right,
                                                                -Vector3.right,
                                                                Vector3.forward,
                                                                -Vector3.forward,
                                                                Vector3.up,
                                                                -Vector3.up};

    /// <summary>
    /// Half-size of a practically unbounded environment; constMaxEnv spans -1E10 to 1E10 on every
    /// axis, centred at the origin.
    /// </summary>
    public static Vector3 constMaxSize= new Vector3(1E10f,1E10f,1E10f);
    public static Bounds constMaxEnv = MM(-constMaxSize,constMaxSize);

    /// <summary>
    /// Unit cube centred at the origin, extents 0.5 on each axis.
    /// </summary>
    public static Bounds unitaryBound= new Bounds(Vector3.zero,Vector3.one);

    /// <summary>
    /// Builds a box from two opposite corners given in any order: centre is their midpoint, size
    /// their per-axis absolute difference. Example: a=(2,0,0), b=(0,4,0) gives diff (-2,4,0), size
    /// (2,4,0), centre (1,2,0).
    /// </summary>
    public static Bounds MM(Vector3 a,Vector3 b){

        Vector3 diff=b-a;
        if(diff.x<0)
            diff.x=-diff.x;
        if(diff.y<0)
            diff.y=-diff.y;
        if(diff.z<0)
            diff.z=-diff.z;

        return new Bounds( (a+b)*0.5f, diff);
    }
    /// <summary>
    /// Box with one corner at a and the opposite corner at a+e; components of e may be negative,
    /// since MM sorts them out.
    /// </summary>
    public static Bounds PE(Vector3 a,Vector3 e){
        return BoundUtils.MM(a,a+e);
    }

    /// <summary>
    /// Counts axes with positive extent: 3 for a solid box, 2 for a flat one, 0 for a point.
    /// </summary>
    public static int returnNumberOfDimesion(Bounds b){

        int t= 0;
        Vector3 e= b.extents;

        if(e.x >0)
            t++;
        if(e.y >0)
            t++;        
        if(e.z >0)
            t++;        

        return t;
    }
 
    
    /// <summary>
    /// Tightest box around the points: starts as a zero-size box on the first point and
    /// encapsulates the rest, so the origin is included only if a point lies there. An empty
    /// sequence gives a zero-size box at the origin.
    /// </summary>
    public static Bounds boundFromVectors(IEnumerable<Vector3> vs){

        IEnumerator<Vector3> en = vs.GetEnumerator ();

        if(!en.MoveNext())
            return new Bounds(Vector3.zero, Vector3.zero);
        
        Bounds result=new Bounds(en.Current, Vector3.zero );
     
        while(en.MoveNext())
        {
          result.Encapsulate( en.Current );
        }
        return result;
    }

    /// <summary>
    /// Box around all given boxes, seeded with the first so no empty default box is mixed in; an
    /// empty sequence returns default Bounds.
    /// </summary>
    public static Bounds boundFromBounds(IEnumerable<Bounds> bs){
        
        IEnumerator<Bounds> en = bs.GetEnumerator ();

        if(!en.MoveNext())
        {
            en.Dispose();
            return new Bounds();
        }

        Bounds result=en.Current;
        
        while(en.MoveNext())
        {
            result.Encapsulate( en.Current );
        }
        en.Dispose();
        return result;
        
    }

    /// <summary>
    /// Min and max corners of the points; an empty array yields zero for both.
    /// </summary>
    public static void minMaxFromnVectors(out Vector3 minp, out Vector3 maxp,Vector3[] v){
        Bounds b = boundFromVectors(v);
        minp=b.min;
        maxp=b.max;
    }

    /// <summary>
    /// Stretches b along d without moving the opposite side: positive components push the max face
    /// out, negative ones push the min face out, zero leaves the axis alone. Example: unit box 0..1
    /// with d=(2,-1,0) becomes min (0,-1,0), max (3,1,1).
    /// </summary>
    public static Bounds       expandAlongVector 
                ( Bounds b,  Vector3 d){

        Bounds result=b;

        Vector3 toAdd=Vector3.zero;
        Vector3 toRemove=Vector3.zero;

        if(d.x >0)
            toAdd.x=d.x;
        else
            toRemove.x=d.x;
        if(d.y >0)
            toAdd.y=d.y;
        else
            toRemove.y=d.y;
        if(d.z >0)
            toAdd.z=d.z;
        else
            toRemove.z=d.z;

        result.SetMinMax(result.min+toRemove, result.max+toAdd);
       
        return result;
    }
    
    /// <summary>
    /// Overlap test on centre distance: boxes meet on an axis when the gap between centres is at
    /// most the sum of extents plus tollerance, so touching and near-touching boxes count. Example:
    /// extents 1 and 1, centres 2.005 apart on x, limit 2.01, so they overlap.
    /// </summary>
    public static bool intersectWithTollerance    ( Bounds a, Bounds b,float tollerance){


        Vector3 ownDist = a.center - b.center;
        Vector3 distTollerance = a.extents + b.extents+ new Vector3(tollerance,tollerance,tollerance);
        ownDist.x=Mathf.Abs(ownDist.x);
        ownDist .y=Mathf.Abs(ownDist.y);
        ownDist.z=Mathf.Abs(ownDist.z);
        
        if( ownDist.x > distTollerance.x ||  
            ownDist.y > distTollerance.y ||  
            ownDist.z > distTollerance.z  )
        {
            return false;
        }
        return true;
    }

    
    /// <summary>
    /// Detects toCheck resting on a face of main, from inside or outside, within tollerance. On
    /// success indexCoord is the axis and direction is +1 when toCheck's centre lies higher on that
    /// axis than main's, -1 otherwise; axes are tried x, y, z and the first match wins. Both outs
    /// are 0 on failure.
    /// </summary>
    public static bool isOnBoundTollerance 
        (Bounds main,Bounds toCheck, out int indexCoord,out int direction)
    {
        // bump is the centre distance of boxes touching from outside. Example: main extents 1 at
        // the origin, toCheck extents 0.5 at x=1.5: bump.x=1.5 equals the distance, giving
        // indexCoord 0 and direction 1.
        Vector3 bump= main.extents + toCheck.extents;
        Vector3 bumpInt = main.extents -toCheck.extents;

        Vector3 ownDist = main.center - toCheck.center;
        Vector3 absDist= Utils.Abs ( ownDist );
     
        indexCoord=0;
        direction=0;
        // Boxes apart on any axis touch no face.
        if(!intersectWithTollerance(main,toCheck,tollerance))
            return false;
       
        for(int i=0; i<3; i++)
        {
            // Near zero only when the boxes touch from outside on this axis; overlap does not count.
            if(Mathf.Abs(absDist[i]-bump[i]) < tollerance)
            {

                indexCoord=i;
                if( ownDist[i] <0)
                    direction=1;
                else
                    direction=-1;
                return true;
            } 

            // bumpInt is the gap between the half-sizes, so this fires when toCheck lies on main's
            // inner face.
            if(Mathf.Abs(absDist[i]-bumpInt[i]) < tollerance)
            {

                indexCoord=i;
                if( ownDist[i] <0)
                    direction=1;
                else
                    direction=-1;

                return true;
            } 
            
        }
        return false;
    }
    
    /// <summary>
    /// Closed-interval overlap: boxes sharing only a face, edge or corner still count as
    /// intersecting.
    /// </summary>
    public static bool intersect    ( Bounds a, Bounds b){
        
        if(
            a.max.x < b.min.x   ||
            b.max.x < a.min.x   ||
            a.max.y < b.min.y   ||
            b.max.y < a.min.y   ||
            a.max.z < b.min.z   ||
            b.max.z < a.min.z
            )
        {
            return false;
        }

        return true;
    } 

    /// <summary>
    /// Point containment using the class tollerance.
    /// </summary>
    public static bool containsTollerance ( Bounds a, Vector3 b){
        return containsTollerance(a,b,tollerance);
    } 
     
    
    /// <summary>
    /// Point inside a with every face pushed out by toll, limits included.
    /// </summary>
    public static bool containsTollerance ( Bounds a, Vector3 b,float toll){
        
        if(
            a.min.x-toll <=  b.x    && b.x  <=  a.max.x+toll  &&  
            a.min.y-toll <=  b.y    && b.y  <=  a.max.y+toll  &&   
            a.min.z-toll <=  b.z    && b.z  <=  a.max.z+toll  )
        {
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Like intersect, but boxes that only touch do not count; needs positive overlap on all three
    /// axes.
    /// </summary>
    public static bool intersectStrict    ( Bounds a, Bounds b){
        
        if(
            a.max.x <= b.min.x   ||
            b.max.x <= a.min.x   ||
            a.max.y <= b.min.y   ||
            b.max.y <= a.min.y   ||
            a.max.z <= b.min.z   ||
            b.max.z <= a.min.z
            )
        {
            return false;
        }
        
        return true;
    } 
    
    /// <summary>
    /// True when b meets any box of the list; an empty list gives false.
    /// </summary>
    public static bool intersect(Bounds b,IEnumerable<Bounds> busyBounds){
        
        foreach(Bounds b2 in busyBounds){
            
            if(!intersect(b,b2))
                continue;
            
            return true;   
        }

        return false;
    }
    
    
    /// <summary>
    /// Strict variant: mere contact with a listed box is not enough.
    /// </summary>
    public static bool intersectStrict(Bounds b,IEnumerable<Bounds> busyBounds){
        
        foreach(Bounds b2 in busyBounds){
            
            if(!intersectStrict(b,b2))
                continue;
            
            return true;   
        }

        return false;
    }
    

    /// <summary>
    /// Overlap box: per axis the larger min and the smaller max. For disjoint boxes the min ends
    /// above the max on a separating axis, and SetMinMax then gives a negative size there.
    /// </summary>
    public static Bounds intersection(Bounds a,Bounds b){
              
        Vector3 maxIntersection,minIntersection=Vector3.zero;
        
        maxIntersection.x =Mathf.Min(a.max.x,b.max.x);
        minIntersection.x=Mathf.Max(a.min.x,b.min.x);
        
        maxIntersection.y =Mathf.Min(a.max.y,b.max.y);
        minIntersection.y=Mathf.Max(a.min.y,b.min.y);
        
        maxIntersection.z =Mathf.Min(a.max.z,b.max.z);
        minIntersection.z=Mathf.Max(a.min.z,b.min.z);

        
        Bounds intersection= new Bounds();
        intersection.SetMinMax(minIntersection,maxIntersection);
        
        return intersection;
    }
    
    
    

    
    
    /// <summary>
    /// Samples random points in b until one has no collider of layerMask within emptyRadius, at
    /// most 1000 tries; if every try is blocked, the last sample is returned anyway.
    /// </summary>
    public static Vector3 freeRandomPositionInsideBound     (Bounds b,float emptyRadius,int layerMask){
        
        Vector3 result=Vector3.zero;
        
        for(int tries=0;tries<1000;tries++)
        {
            result = randomVectorInsideBound(b);
            if(layerMask<0)
                layerMask=-5;
            
            // Only colliders on the layers of layerMask refuse the point.
            Collider[] colls =  Physics.OverlapSphere(result, emptyRadius, layerMask);
            
            if(colls.Length==0)
                break;
        }
            return result;
        
    }

    /// <summary>
    /// Each coordinate is centre - extent + value*size with Random.value in [0,1], so points cover
    /// min to max inclusive.
    /// </summary>
    public static Vector3 randomVectorInsideBound(Bounds b){
        
        Vector3 result;
        result = new Vector3( 
                             Random.value * b.size.x - b.extents.x,
                             Random.value * b.size.y - b.extents.y,
                             Random.value * b.size.z - b.extents.z);
        result += b.center;
        return result;
    }

    /// <summary>
    /// Scales t so the renderer's world box takes nb's size, then moves t so the renderer's min
    /// corner lands on nb.min. New scale per axis is old scale * wanted size / current size;
    /// example: scale 1, renderer width 2, nb width 4 gives scale 2.
    /// </summary>
    public static void  setDimensionFollowingBounds(Bounds nb,Transform t,Renderer rend)
    {
        Bounds rendBound=rend.bounds;
        Vector3 objscale= t.localScale;
        Vector3 objBoundSize=rendBound.size;
        Vector3 plainBoundSize=nb.size;
        Vector3 newScale = new Vector3();

        // Near-zero sizes and scales become 1 so the ratios below never divide by zero or collapse
        // an axis.
        if(Mathf.Abs(objBoundSize.x)<tollerance)
            objBoundSize.x=1;
        if(Mathf.Abs(objBoundSize.y)<tollerance)
            objBoundSize.y=1;
        if(Mathf.Abs(objBoundSize.z)<tollerance)
            objBoundSize.z=1;

        if(Mathf.Abs(objscale.x)<tollerance)
            objscale.x=1;
        if(Mathf.Abs(objscale.y)<tollerance)
            objscale.y=1;
        if(Mathf.Abs(objscale.z)<tollerance)
            objscale.z=1;

        // With yaw near 0 or 180 degrees local axes line up with world axes; otherwise x and z are
        // swapped, which fits a quarter turn.
        if(Mathf.Abs(t.eulerAngles.y)<0.1f || Mathf.Abs(t.eulerAngles.y-180)<0.1f)
        {
            newScale = new Vector3(
                objscale.x*plainBoundSize.x/ objBoundSize.x,
                objscale.y*plainBoundSize.y/ objBoundSize.y,
                objscale.z*plainBoundSize.z/ objBoundSize.z
                );
        }
        else
        {
            newScale = new Vector3(
                objscale.x*plainBoundSize.z/ objBoundSize.z,
                objscale.y*plainBoundSize.y/ objBoundSize.y,
                objscale.z*plainBoundSize.x/ objBoundSize.x
            );
        }
        
        // The scale is applied only if every axis stays above tollerance; otherwise t is left
        // untouched.
        if(newScale.x>tollerance && newScale.y >tollerance && newScale.z>tollerance)
        {
            t.localScale=newScale;
            // Renderer bounds are read again because the new scale changed them; the offset then
            // aligns the min corners.
            rendBound=rend.bounds;
            
            t.position=t.position+(nb.min-rendBound.min);
        }
        
    }
   

   /// <summary>
   /// Six zero-size boxes at the face centres, in getBoundFaceVertex order: -x, +x, -y, +y, -z, +z.
   /// </summary>
   public static Bounds[] getBoundsForExpantionFaces(Bounds b){
        
        Vector3[] vs =  getBoundFaceVertex(b);
        
        Bounds[] bs = new Bounds[6];
        
        bs[0] = new Bounds(vs[0],Vector3.zero);
        bs[1] = new Bounds(vs[1],Vector3.zero);
        bs[2] = new Bounds(vs[2],Vector3.zero);
        bs[3] = new Bounds(vs[3],Vector3.zero);
        bs[4] = new Bounds(vs[4],Vector3.zero);
        bs[5] = new Bounds(vs[5],Vector3.zero);
    
        return bs;
    }

    /// <summary>
    /// Writes three unit cubes with a corner at v into l at p, p+1, p+2 and advances p by 3. x, y,
    /// z point away from the box at that vertex, so each cube keeps two axes inside the box and
    /// sticks out along one: y, then z, then x. l needs room for three more entries.
    /// </summary>
    public static void addBoundsAroundVertex(Vector3 v,
                                   Vector3 x,
                                   Vector3 y,
                                    Vector3 z,
                                    Bounds[] l,
                                    ref int p)
    {
        l[p++] = PE(v,-x-z+y);
        l[p++] = PE(v,-x+z-y);
        l[p++] = PE(v, x-z-y);
    }     
    
    /// <summary>
    /// 24 unit probe cubes, three per corner in getBoundVertices order, each call given the outward
    /// direction of every axis at that corner.
    /// </summary>
    public static Bounds[] getBoundsForExpantionVertices(Bounds b){
        
        Vector3[] vs =  getBoundVertices(b);
        
        Bounds[] bs = new Bounds[8*3];
        
        Vector3 x= Vector3.right;
        
        Vector3 y= Vector3.up;
        
        Vector3 z= Vector3.forward;
        
        int p=0;
        
        addBoundsAroundVertex(vs[0],-x,-y,-z,bs,ref p);
        addBoundsAroundVertex(vs[1], x,-y,-z,bs,ref p);
        addBoundsAroundVertex(vs[2], x,-y, z,bs,ref p);
        addBoundsAroundVertex(vs[3],-x,-y, z,bs,ref p);
        addBoundsAroundVertex(vs[4],-x, y,-z,bs,ref p);
        addBoundsAroundVertex(vs[5], x, y,-z,bs,ref p);
        addBoundsAroundVertex(vs[6], x, y, z,bs,ref p);
        addBoundsAroundVertex(vs[7],-x, y, z,bs,ref p);
 
        return bs;
    }
    
    
    /// <summary>
    /// Corner order: the min-y layer first, going (min x, min z), (max x, min z), (max x, max z),
    /// (min x, max z); indices 4 to 7 repeat this on the max-y layer.
    /// </summary>
    public static Vector3[] getBoundVertices(Bounds b){
        
        Vector3[] vs = new Vector3[8];
        
        Vector3 min  = b.min;
        Vector3 max  = b.max;
        
        vs[0] = new Vector3(min.x,min.y,min.z);
        vs[1] = new Vector3(max.x,min.y,min.z);
        vs[2] = new Vector3(max.x,min.y,max.z);
        vs[3] = new Vector3(min.x,min.y,max.z);
        vs[4] = new Vector3(min.x,max.y,min.z);
        vs[5] = new Vector3(max.x,max.y,min.z);
        vs[6] = new Vector3(max.x,max.y,max.z);
        vs[7] = new Vector3(min.x,max.y,max.z);
        
        return vs;
    }
    
    
    /// <summary>
    /// Face centres in order -x, +x, -y, +y, -z, +z.
    /// </summary>
    public static Vector3[] getBoundFaceVertex(Bounds b){
        
        Vector3[] vs = new Vector3[6];
        
        Vector3 min  = b.min;
        Vector3 max  = b.max;
        Vector3 cen=b.center;
        
        vs[0] = new Vector3(min.x,cen.y,cen.z);
        vs[1] = new Vector3(max.x,cen.y,cen.z);
        
        vs[2] = new Vector3(cen.x,min.y,cen.z);
        vs[3] = new Vector3(cen.x,max.y,cen.z);
        
        vs[4] = new Vector3(cen.x,cen.y,min.z);
        vs[5] = new Vector3(cen.x,cen.y,max.z);
        
        return vs;
    }

    /// <summary>
    /// Re-expresses b from fromT's local space in toT's: all eight corners go to world space and
    /// back into toT, then are boxed again. Under rotation the new box is larger than the turned
    /// box, since it must hold every corner.
    /// </summary>
    public static Bounds boundsFromTransformSpaceToTransformSpace(Bounds b, Transform fromT, Transform toT){

        Vector3[] vs = getBoundVertices(b);
        int i=0;

        for(i=0;i<8;i++)
        {
            vs[i]=fromT.TransformPoint(vs[i]);
            vs[i]=toT.InverseTransformPoint(vs[i]);
        }

        return BoundUtils.boundFromVectors(vs);
    }

    /// <summary>
    /// Local-space box of a BoxCollider from its centre and size. Any other collider type logs a
    /// message, calls Debug.Break, which pauses the Editor, and returns an empty box.
    /// </summary>
    public static Bounds getLocalBoundFromCollider(Collider c){
        Bounds result = new Bounds();
        
        if(c is BoxCollider)
        {
            BoxCollider bc=(BoxCollider)c;        
            result = new Bounds(bc.center,bc.size);
        }
        else
        {
            Debug.Log("Not yet implemented");
            Debug.Break();
        }
        
        return result;
        
    }

    /// <summary>
    /// Merges the world-space collider.bounds of the colliders on t and its children, skipping
    /// triggers unless useTrigger. Returns false with a default result when nothing qualified.
    /// </summary>
    public static bool getLocalBoundFromCollider(Transform t,bool useTrigger, out Bounds result){
        
        Collider[] collsInChild = t.GetComponentsInChildren<Collider>();

        result=new Bounds();
        Bounds b;

        bool first=true;
        
        for(int i=0;i<collsInChild.Length;i++)
        {            
            Collider c =collsInChild[i];
            b = c.bounds;
            if(c.isTrigger && !useTrigger)
                continue;

            if(first)
            {
                first=false;
                result=b;
            }
            else
            {   
                result.Encapsulate(b);
            }
            
        }

        return !first;
        
    }


 
    /// <summary>
    /// Box of the non-trigger colliders under t, in t's local space. Children are handled first by
    /// recursion, each child's box converted into t's space corner by corner, then t's own collider
    /// is added. Returns false, with a default result, when nothing in the subtree contributed.
    /// </summary>
    public static bool getBoundsInLocalSpace(Transform t,out Bounds result )
    {
        
        bool first=true;
        result = new Bounds();
        Bounds b;


        foreach(Transform c in t)
        {

            bool isOk = BoundUtils.getBoundsInLocalSpace(c,out b);
            if(!isOk)
                continue;
            b = BoundUtils.boundsFromTransformSpaceToTransformSpace(b,c,t);
          

            if(first)
            {
                first=false;                
                result=b;                
            }
            else
            {   
                result.Encapsulate(b);
            }                      

        }
       
        // The object's own collider adds its box in t's local space.
        if(t.collider!=null && !t.collider.isTrigger)
        {
            b = BoundUtils.getLocalBoundFromCollider(t.collider);
            
            if(first)
            {
                first=false;                
                result=b;                
            }
            else
            {   
                result.Encapsulate(b);
            }            

        }

        return !first;

    }


    /// <summary>
    /// Clamps v into b per axis; a point already inside comes back unchanged rather than snapped to
    /// a face. Example: b from 0 to 1, v=(2,0.5,-1) gives (1,0.5,0).
    /// </summary>
    public static Vector3 closestPointOnBound(Bounds b,Vector3 v){
        
        
        Vector3 result = v;
        
        if(v.x <= b.min.x)
            result.x = b.min.x;
        else if(v.x >= b.max.x)
            result.x= b.max.x;
        
        if(v.y < b.min.y)
            result.y = b.min.y;
        else if(v.y > b.max.y)
            result.y = b.max.y;

        if(v.z < b.min.z)
            result.z = b.min.z;
        else if(v.z > b.max.z)
            result.z= b.max.z;
            
        return result;
            
        }


        /// <summary>
        /// Runs the plain overload, then clamps its point into crossingBound; if the clamped point
        /// still fails the tolerant containment test, it logs the box, the point and the distances
        /// to both corners and pauses the Editor. Returns the inner result.
        /// </summary>
        public static bool nearestPointOnBound(out Vector3 point,out bool pointOnLine,Vector3 p,Vector3 d,Bounds b,Bounds crossingBound)
        {
            bool result =  nearestPointOnBound(out point,  out pointOnLine,  p, d, b);
            
            point =  closestPointOnBound(crossingBound,
                point); 
            

            if(!containsTollerance(crossingBound,point))
            {
                Debug.Log("Bound does not contains point");
                printMM(crossingBound);
                Debug.Log(point);

                Vector3 distance = point - crossingBound.min;
                Debug.Log(distance.x);
                Debug.Log(distance.y);
                Debug.Log(distance.z);

                distance = crossingBound.max - point;
                Debug.Log("--------------");
                Debug.Log(distance.x);
                Debug.Log(distance.y);
                Debug.Log(distance.z);
                Debug.Break();
            }

            return result;
        }


        /// <summary>
        /// Finds where the step from p to p+d meets b's surface. Both ends inside: p itself. Only p
        /// inside: the ray is cast back from p+d towards p, so it hits the face where the step
        /// leaves the box. Otherwise a ray runs from p along d. Without a hit, p is clamped onto b
        /// and pointOnLine is false. Always returns true.
        /// </summary>
        public static bool nearestPointOnBound(out Vector3 point,out bool pointOnLine,Vector3 p,Vector3 d,Bounds b)
    {
        Vector3 next= p+d;
        
        Vector3 c;
        if(b.Contains(p))
        {
            if(b.Contains(next))
            {
                point=p;
                pointOnLine=true;
                return true;
            }

            c=next;
            d=-d;
        }   
        else
            c=p;

        // The Ray constructor normalises its direction, so the factor 5 leaves distance in world
        // units.
        Ray ray = new Ray (c, d*5);

        // Drawing and logging run only when Utils.toDebug is set.
        if(Utils.toDebug){
        Utils.drawBound(b, Color.green); }
        float distance;
        
        if(b.IntersectRay(ray,out distance))
        {      
            point= ray.GetPoint(distance);
            pointOnLine=true;
            if(Utils.toDebug){
                Debug.Log("intersect");
                Debug.DrawLine(c,c+d,Color.white);
                Utils.drawCross(c,1,Color.red);
                Utils.drawCross(point,2,Color.white);
            }
            
        }
        else
        {   if(Utils.toDebug){
                Debug.Log("no intersect");
            }
            point = closestPointOnBound(b,p);
            pointOnLine=false;            
        }

        return true;   
    }
    
   
   
    /// <summary>
    /// Axis on which the box is flat, extent below tollerance, tested x, y, z; -1 when none is
    /// flat.
    /// </summary>
    public static int getPlainNormalCoordIndex(Bounds b2d)  {

        if(b2d.extents.x<tollerance)
            return 0;
        if(b2d.extents.y<tollerance)
            return 1;
        if(b2d.extents.z<tollerance)
            return 2;

        return -1;

    }
   
    /// <summary>
    /// Unit normal along the flat axis. A box flat on no axis gives index -1, which the Vector3
    /// indexer rejects with an exception.
    /// </summary>
    public static Vector3 getPlainNormal(Bounds b2d)  {
       int i= getPlainNormalCoordIndex(b2d);
        
       Vector3 result = Vector3.zero;
       result[i]=1;

        return result;
                  
        }

    /// <summary>
    /// Line-versus-flat-box search: a box with no flat axis goes to the 3D search. Otherwise the
    /// line through p along d is cut with the plane through b2d.center on the flat axis, and the
    /// hit is clamped onto the box; a clamped point within 0.1 of the hit on every axis still
    /// counts as on the line.
    /// </summary>
    public static bool nearestPointOn2DBound(out Vector3 point,out bool pointOnLine,Vector3 p,Vector3 d,Bounds b2d)  {

        

        int i= getPlainNormalCoordIndex(b2d);
        point= Vector3.zero;
         
        if(i==-1)
            return nearestPointOnBound(out point,out pointOnLine,p,d,b2d);
        
        Vector3 intersection;
        float distance;
       bool isOk=  LineUtils.simplePlaneIntersection(out intersection,out distance,p,d,b2d.center,i);

        // Steps shorter than about 0.022 (squared length below 0.0005) return false with point at
        // zero and pointOnLine true, before the plane result is used.
        if(d.sqrMagnitude<0.0005f) 
        {
            pointOnLine=true;
            return false;
        }

        // No plane hit reported: a step lying inside the box yields its end p+d and false;
        // otherwise p+d is clamped onto the box and compared with intersection.
        if(!isOk)
        {
            if(b2d.Contains(p) && b2d.Contains(p+d))
            {
                point = p+d;
                pointOnLine=true;
                return false;
            }

            point= closestPointOnBound(b2d,p+d);
            Vector3 diff= point-intersection;

            if(-0.1f < diff.x && diff.x<0.1f &&
               -0.1f < diff.y && diff.y<0.1f &&
               -0.1f < diff.z && diff.z<0.1f)
                pointOnLine=true;
            else
                pointOnLine=false;

            return true;
        }                           
        else
        {
            // A hit inside the box is the answer; otherwise the clamped point is used and accepted
            // as on the line only within 0.1.
            pointOnLine= b2d.Contains(intersection);
            if(!pointOnLine )
            {

                point = closestPointOnBound(b2d,intersection);
                Vector3 diff = point-intersection;
                if(-0.1f < diff.x && diff.x<0.1f &&
                   -0.1f < diff.y && diff.y<0.1f &&
                   -0.1f < diff.z && diff.z<0.1f)
                    pointOnLine=true;
               
            }
            else
                point=intersection;
        }
            return true;
    }
	
   
        
    /// <summary>
    /// Six slabs of thickness boundDimension lying just outside env's faces, each covering one
    /// face's area, in order +y, -y, +x, -x, +z, -z. Example: env centred at the origin with size
    /// (10,4,10) and thickness 2 gives slab 0 centred at (0,3,0), size (10,2,10), spanning y 2 to
    /// 4.
    /// </summary>
    public static Bounds[] returnBoundsRepresentingExternalLimit(Bounds env ,float boundDimension){
               
        Bounds[] external = new Bounds[6];         
        Vector3 ticknessExt= env.extents;
        float liveFact=boundDimension/2;
        external[0]= new Bounds( env.center+  ticknessExt.y  * Vector3.up+liveFact*Vector3.up, new Vector3 (env.size.x,boundDimension,env.size.z));
        external[1]= new Bounds( env.center-  ticknessExt.y  * Vector3.up-liveFact*Vector3.up,new Vector3 (env.size.x,boundDimension,env.size.z));
        
        external[2]= new Bounds( env.center+  ticknessExt.x  * Vector3.right+liveFact*Vector3.right,new Vector3 (boundDimension,env.size.y,env.size.z));
        external[3]= new Bounds( env.center-  ticknessExt.x  * Vector3.right-liveFact*Vector3.right,new Vector3 (boundDimension,env.size.y,env.size.z));
        
        external[4]= new Bounds( env.center+  ticknessExt.z  * Vector3.forward+liveFact*Vector3.forward,new Vector3 (env.size.x,env.size.y,boundDimension));
        external[5]= new Bounds( env.center-  ticknessExt.z  * Vector3.forward-liveFact*Vector3.forward,new Vector3 (env.size.x,env.size.y,boundDimension));

        return external;
        
    }
    
    /// <summary>
    /// Clamps r into env face by face; a face of r at or past env's face is pulled back to it, and
    /// its flag in coordToExpand (min x, max x, min y, max y, min z, max z) is cleared in place.
    /// coordToExpand needs at least six entries.
    /// </summary>
    public static Bounds checkExpansionAgainstSizeAndEnv(Bounds r
                                                         ,bool[] coordToExpand
                                                         ,Vector3 maxSize
                                                         ,Bounds  env){

        
        Vector3 min= r.min;
        Vector3 max= r.max;
        
        Vector3 min2= env.min;
        Vector3 max2= env.max;

        if(min.x<=min2.x)
        {           
            coordToExpand[0]=false;
            min.x=min2.x;
        }

        if(max2.x<=max.x)
        {
            coordToExpand[1]=false;
            max.x=max2.x;
        }

        if(min.y<=min2.y)
        {           
            coordToExpand[2]=false;
            min.y=min2.y;
        }
        
        if(max2.y<=max.y)
        {
            coordToExpand[3]=false;            
            max.y=max2.y;
        }

        if(min.z<=min2.z)
        {
            coordToExpand[4]=false;
            min.z=min2.z;
        }
        
        if(max2.z<=max.z)
        {           
            coordToExpand[5]=false;
            max.z=max2.z;
        }

        r=MM(min,max);

        
       
        
        return r;
    }
    
    /// <summary>
    /// Moves every flagged face of r outward by value, using the same six-flag layout. For positive
    /// value a face is not moved, and its flag is cleared, when the box is already thicker than
    /// maxSize on that axis or the face already reaches env. Checks come before the move, so a face
    /// may end up to value past either limit. Zero or negative values skip both checks.
    /// </summary>
    public static Bounds expandBoundCoordinate(Bounds r
                                               ,bool[] coordToExpand
                                               ,float value
                                               ,Vector3 maxSize
                                               ,Bounds  env)
    {

        
        Vector3 tickness= r.size;
        Vector3 min= r.min;
        Vector3 max= r.max;
        
        Vector3 min2= env.min;
        Vector3 max2= env.max;

        bool pos=value>0;
        
      
        if(coordToExpand[0])
        {
            
            if(pos && (maxSize.x<tickness.x))
            {
              
                coordToExpand[0]=false;
            }
            else if(pos && min.x <=min2.x)
            {                        
                coordToExpand[0]=false;
            }
            else
            {
                min.x-=value;
                // Thickness grows after the min face, so the max face on the same axis is checked
                // against the grown size. Example: x from 0 to 1, value 0.5, maxSize.x 1.2, both x
                // flags set: min goes to -0.5, making thickness 1.5, then the max face is refused
                // since 1.2 < 1.5.
                tickness.x+=value;
            }
        }
        
        if(coordToExpand[1])
        {
            
            if(pos && (maxSize.x<tickness.x))
            {
              
                coordToExpand[1]=false;
            }
            else if(pos && max2.x<=max.x)
            {                        
                coordToExpand[1]=false;
            }
            else
            {
                max.x+=value;
                tickness.x+=value;
            }
        }

        if(coordToExpand[2])
        {   
            
            if(pos && (maxSize.y<tickness.y))
            {
               
                coordToExpand[2]=false;
            }
             
            else if(pos &&  min.y<=min2.y)
            {                        
                coordToExpand[2]=false;
            }
            else
            {
                min.y-=value;
                tickness.y+=value;
            }
        }
        
        if(coordToExpand[3])
        {
            
            if(pos && (maxSize.y<tickness.y))
            {
              
                coordToExpand[3]=false;
            }
           
            else if( pos && max2.y<=max.y)
            {                        
                coordToExpand[3]=false;
            }
            else
            {
                max.y+=value;
                tickness.y+=value;
            }
        }
        
        
        if(coordToExpand[4])
        {

            if(pos && (maxSize.z<tickness.z))
            {
              
                coordToExpand[4]=false;
            }
            else if(pos && min.z<=min2.z)
            {                        
                coordToExpand[4]=false;
            }
            else
            {
                min.z-=value;
                tickness.z+=value;
            }
        }
        
        if(coordToExpand[5])
        {
            
            
            if(pos && (maxSize.z<tickness.z))
            {
              
                coordToExpand[5]=false;
            }
            else if(pos && max2.z<=max.z)
            {                        
                coordToExpand[5]=false;
            }
            else
            {
                max.z+=value;
                tickness.z+=value;
            }
        }
        
        // MM re-sorts the corners, so a negative value that crosses faces still yields a box with
        // min below max.
        r=MM(min,max);

       

        return r;
    }
    
    
    
    
    /// <summary>
    /// Single-face form taking an index 0 to 5 in the flag layout; flag changes made by the call
    /// are not seen by the caller.
    /// </summary>
    public static Bounds expandBoundCoordinate(Bounds r
                                               ,int coordToExpand
                                               ,float value
                                               ,Vector3 maxSize
                                               ,Bounds  env)    {
        
        
        
        bool[] coordToExpandA = new bool[6];
        coordToExpandA[coordToExpand]=true;
        
        
        return expandBoundCoordinate(r,coordToExpandA,value,maxSize,env);
    }

    public static void printMM(Bounds b)
    {
        Debug.Log( b.min+ " "+ b.max);
    }
    
    /// <summary>
    /// Cuts toSplit at coordValue on axis coordToSplit: a keeps the part below, b the part above,
    /// both sharing the cut plane. Example: x from 0 to 10 cut at 4 gives a from 0 to 4 and b from
    /// 4 to 10.
    /// </summary>
    public static void splitBound(out Bounds a,out Bounds b,Bounds toSplit,int coordToSplit,float coordValue){
    
    a=toSplit;
    Vector3 t = a.max;
    t[coordToSplit]=coordValue;
    a.max =t;

    b=toSplit;
    t = b.min;
    t[coordToSplit]=coordValue;
    b.min =t;

    }

    /// <summary>
    /// Shrinks b by toReduce on each axis, toReduce/2 per face around the same centre, then clamps
    /// p into it, keeping the point that far inside the faces.
    /// </summary>
    public static Vector3 makePointSafe(Bounds b,Vector3 p,float tollerance,float toReduce){

        b.size= b.size- new Vector3(toReduce,toReduce,toReduce);

       return closestPointOnBound(b,p);
    }

    /// <summary>
    /// Finds the first face plane of b within tollerance of p, tested max x, min x, max y, min y,
    /// max z, min z; value is that face's coordinate, coordIdx its axis. Without a match value
    /// stays 1000 and coordIdx 0. Only the one coordinate is compared, not whether p lies within
    /// the face.
    /// </summary>
    public static void getBoundCoordinatesForPoint(out float value, out int coordIdx, Bounds b,Vector3 p){
        
        Vector3 max= b.max;
        Vector3 min= b.min;
        
        Vector3 dM= max-p;
        Vector3 dm=min-p;
        
        Vector3 dMA= Utils.Abs(dM);
        Vector3 dmA= Utils.Abs(dm);
        
        value=1000;
        coordIdx=0;
        
        if(dMA.x<tollerance)
        {
            value=max.x;
            coordIdx=0;  
        }
        else if(dmA.x<tollerance)
        {
            value=min.x;
            coordIdx=0;  
        }
        else if(dMA.y<tollerance)
        {
            value=max.y;
            coordIdx=1;
        }
        else if(dmA.y<tollerance)
        {
            value=min.y;
            coordIdx=1;
        }
        else if(dMA.z<tollerance)
        {
            value=max.z;
            coordIdx=2;
        }
        else if(dmA.z<tollerance)
        {
            value=min.z;
            coordIdx=2;
        }
     
        }
    }
