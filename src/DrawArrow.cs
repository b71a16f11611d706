/*
 * Draws debugging aids in Unity: arrows made of a shaft plus two angled barbs at the tip, and the
 * twelve edges of a BoxCollider in world space. The ForGizmo overloads draw through Gizmos, which
 * Unity renders only from gizmo callbacks such as OnDrawGizmos, while ForDebug and DrawCollider
 * use Debug.DrawRay and Debug.DrawLine, which work from ordinary updates and show in the Scene
 * view. All arrow overloads share the same barb math.
 */
using UnityEngine;

public static class DrawArrow
{

    public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
    {
        Gizmos.DrawRay(pos, direction);

        // LookRotation turns local forward into direction; the extra yaw of 180 plus or minus
        // arrowHeadAngle points each barb back from the tip, splayed to either side, so the
        // default 20 degrees opens the barbs 40 degrees apart with 0.25 unit length.
        Vector3 lftBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 rgtBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(pos + direction, lftBound * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, rgtBound * arrowHeadLength);
    }

    public static void ForGizmo(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
    {
        Gizmos.color = color;
        Gizmos.DrawRay(pos, direction);

        Vector3 lftBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 rgtBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(pos + direction, lftBound * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, rgtBound * arrowHeadLength);
    }

    public static void ForDebug(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
    {
        Debug.DrawRay(pos, direction);

        Vector3 lftBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 rgtBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Debug.DrawRay(pos + direction, lftBound * arrowHeadLength);
        Debug.DrawRay(pos + direction, rgtBound * arrowHeadLength);
    }

    public static void ForDebug(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
    {
        // The color goes to each DrawRay call directly rather than being set globally.
        Debug.DrawRay(pos, direction, color);

        Vector3 lftBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 rgtBound = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Debug.DrawRay(pos + direction, lftBound * arrowHeadLength, color);
        Debug.DrawRay(pos + direction, rgtBound * arrowHeadLength, color);
    }

    public static void DrawCollider(Transform kTrm)
    {
        BoxCollider kCollider = kTrm.GetComponent<BoxCollider>();
        // Transforms without a BoxCollider are skipped without drawing anything.
        if(null == kCollider)
            return;
        Color kColor = Color.white;

        // A to D are the corners of the face at center.z minus extent.z and E to H the matching
        // corners at plus extent.z, all in the collider's local space; A and B form the top edge,
        // C and D the bottom.
        Vector3 A, B, C, D;
        Vector3 center = kCollider.center;
        Vector3 extent = kCollider.extents;

        // quad coordinates
        A = new Vector3(center.x - extent.x, center.y + extent.y, center.z - extent.z);
        B = new Vector3(center.x + extent.x, center.y + extent.y, center.z - extent.z);
        C = new Vector3(center.x - extent.x, center.y - extent.y, center.z - extent.z);
        D = new Vector3(center.x + extent.x, center.y - extent.y, center.z - extent.z);

        Vector3 E, F, G, H;
        E = new Vector3(center.x - extent.x, center.y + extent.y, center.z + extent.z);
        F = new Vector3(center.x + extent.x, center.y + extent.y, center.z + extent.z);
        G = new Vector3(center.x - extent.x, center.y - extent.y, center.z + extent.z);
        H = new Vector3(center.x + extent.x, center.y - extent.y, center.z + extent.z);

        // TransformPoint applies the transform's position, rotation and scale, moving each local
        // corner into world space.
        A = kTrm.TransformPoint(A);
        B = kTrm.TransformPoint(B);
        C = kTrm.TransformPoint(C);
        D = kTrm.TransformPoint(D);
        E = kTrm.TransformPoint(E);
        F = kTrm.TransformPoint(F);
        G = kTrm.TransformPoint(G);
        H = kTrm.TransformPoint(H);

        // Four lines outline the near face, four the far face, and the last four join matching
        // corners, giving the box's twelve edges.
        Debug.DrawLine(A, B, kColor);
        Debug.DrawLine(B, D, kColor);
        Debug.DrawLine(D, C, kColor);
        Debug.DrawLine(C, A, kColor);

        Debug.DrawLine(E, F, kColor);
        Debug.DrawLine(F, H, kColor);
        Debug.DrawLine(H, G, kColor);
        Debug.DrawLine(G, E, kColor);

        Debug.DrawLine(A, E, kColor);
        Debug.DrawLine(B, F, kColor);
        Debug.DrawLine(D, H, kColor);
        Debug.DrawLine(C, G, kColor);
    }
}
