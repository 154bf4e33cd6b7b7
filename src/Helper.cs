/*
 * Unity 2D geometry helpers: V3 lifts a point to 3D with z of zero, and Intersect tests two
 * segments with a bounding-box check, then Mult's signs.
 */
using UnityEngine;
  
 public class Helper {
     // Static method
     public static Vector3 V3(Vector2 v) {
         return new Vector3(v.x, v.y, 0);
     }
     public static double Mult(Vector2 a, Vector2 b, Vector2 c) {
         // Cross product of a-c and b-c, so its sign gives turn direction: a=(1,0), b=(0,1),
         // c=(0,0) gives 1.
         return (a.x - c.x) * (b.y - c.y) - (b.x - c.x) * (a.y - c.y);
     }
  
     public static bool Intersect(Vector2 aa, Vector2 bb, Vector2 cc, Vector2 dd) {
         if (Mathf.Max(aa.x, bb.x) < Mathf.Min(cc.x, dd.x)) {
             return false;
         }
         if (Mathf.Max(aa.y, bb.y) < Mathf.Min(cc.y, dd.y)) {
             return false;
         }
         if (Mathf.Max(cc.x, dd.x) < Mathf.Min(aa.x, bb.x)) {
             return false;
         }
         if (Mathf.Max(cc.y, dd.y) < Mathf.Min(aa.y, bb.y)) {
             return false;
         }
         // Only strictly opposite signs reject, so touching endpoints still count as intersecting.
         if (Mult(cc, bb, aa) * Mult(bb, dd, aa) < 0) {
             return false;
         }
         if (Mult(aa, dd, cc) * Mult(dd, bb, cc) < 0) {
             return false;
         }
 
         return true;
     }
 }
