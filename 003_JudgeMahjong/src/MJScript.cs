/*
 * Measures the mesh's bounding-box maximum, swaps its y and z axes, applies the object's scale and
 * height, and passes the result to TableCoord.SetTableBox.
 */
using UnityEngine;

public class MJScript : MonoBehaviour
{
    void Awake()
    {
        MeshFilter filter = (MeshFilter)gameObject.GetComponent<MeshFilter>();
        filter.mesh.RecalculateBounds();
        Vector3 v3 = filter.mesh.bounds.max;
        float temp = v3.y;
        v3.y = v3.z;
        v3.z = temp;
        v3.x *= transform.localScale.x;
        v3.y *= transform.localScale.y;
        v3.z *= transform.localScale.z;
        v3.y += transform.localPosition.y;
        TableCoord.SetTableBox(v3);
    }


	void Start () 
    {

	}
	
	void Update () 
    {

	}
}
