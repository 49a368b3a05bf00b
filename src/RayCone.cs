/*
 * Rebuilds the guard's view-cone mesh each frame as a fan: vertex 0 at the origin and 29 vertices
 * from rays swept across the cone. Each ray ends at its first hit or at the guard's view distance.
 * The cone's angle and range are read once from GuardController on Start.
 */
using UnityEngine;

/// <summary>
/// Script used to cast 29 rays to fill the guard's viewing cone
/// </summary>
public class RayCone : MonoBehaviour {

    private GuardController gc;
    private float spread;
    private float dist;
    private Mesh mesh;
    private Vector3[] verts = new Vector3[30];
    private int[] tris = new int[84];

    // Use this for initialization
    void Start () {
        gc = transform.root.gameObject.GetComponent<GuardController>();
        spread = gc.viewangle;
        dist = gc.viewdistance;
        mesh = GetComponent<MeshFilter>().mesh;
	}

    /// <summary>
    /// Update the view cone of the guard
    /// </summary>
	void Update () {
        // local space
        mesh.Clear();
        verts[0] = Vector3.zero;
        float f = -spread;
        // 29 rays span 2 * spread in 28 equal steps. With spread 35, each step is 2.5 degrees,
        // running from -35 to 35.
        float o = (2.0f*spread)/28.0f;

        for (int i = 1; i < verts.Length; i ++)
        {
            RaycastHit hit;
            Vector3 point;
            Vector3 wind = Quaternion.Euler(0, f, 0) * -Vector3.forward;
            Ray ray = new Ray(transform.position, transform.rotation * wind);
            if (Physics.Raycast(ray, out hit, dist))
                point = Quaternion.Inverse(transform.rotation) * (hit.point - transform.position);
            else
                point = wind * dist;
            verts[i] = point;
            f += o;
        }

        for (int i = 0; i < tris.Length; i += 3)
        {
            tris[i] = 0;
            // 84 indices make 28 triangles. Triangle k joins vertex 0, k+1 and k+2, so the last
            // one uses vertices 28 and 29.
            tris[i + 1] = i / 3 + 1;
            tris[i + 2] = i / 3 + 2;
        }

        mesh.vertices = verts;
        mesh.triangles = tris;
	}
}
