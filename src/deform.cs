/*
 * Dents a mesh on hard collisions by pushing vertices near each contact point along the impact
 * velocity. Each vertex is kept within maxDeform of the shape saved when SaveStartPos ran.
 * SaveStartPos must run before anything deforms, since it sets mesh_deformed and permaVerts and
 * arms the component. GoToStartPos restores the vertices read in Awake and disarms it.
 */
using UnityEngine;

public class deform : MonoBehaviour {

	public float minForce = 2.0f;
	public float mass = 1;
	public float deformRadius = 0.2f;
	public float maxDeform = 0.5f;
	public float multiplier = 1;

	private MeshFilter filter;
	private Mesh mesh_deformed;
	private Vector3[] start_verts;
    private Matrix4x4 tf;
    private Vector3 point;
    private Vector3 vec;

    private Vector3[] permaVerts;

    private bool can;


	// Use this for initialization
	void Awake ()
    {
        filter = GetComponent<MeshFilter>();
        // Reading filter.mesh gives this object its own mesh instance, so these starting vertices
        // belong to it alone.
        start_verts = filter.mesh.vertices;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void SaveStartPos() {
        mesh_deformed = filter.mesh;
        filter.mesh = mesh_deformed;
        permaVerts = mesh_deformed.vertices;
        can = true;
    }

    private void GoToStartPos()
    {
        filter.mesh.vertices = start_verts;
        mesh_deformed.RecalculateNormals();
        mesh_deformed.RecalculateBounds();
        can = false;
    }

	void OnCollisionEnter (Collision collision)
	{
        if (can)
        {
            if (collision.relativeVelocity.magnitude >= minForce) {
                Vector3[] verts = mesh_deformed.vertices;
                // Contacts and velocity come in world space. Turning them into local space lets
                // them be compared with mesh vertices.
                tf = transform.worldToLocalMatrix;

                for (int i = 0; i < verts.Length; i++)
                {
                    foreach (ContactPoint contact in collision.contacts)
                    {

                        point = tf.MultiplyPoint(contact.point);
                        vec = tf.MultiplyVector((collision.relativeVelocity) * mass);

                        if ((point - verts[i]).magnitude < deformRadius)
                        {
                            // The push falls off linearly with distance. With deformRadius 0.2, a
                            // vertex 0.05 from the contact moves by vec * 0.75 * multiplier.
                            verts[i] += vec * (deformRadius - (point - verts[i]).magnitude) / deformRadius * multiplier;
                            // A maxDeform of zero or less turns the limit off. Otherwise the
                            // offset from the saved shape is clamped to maxDeform along its own
                            // direction.
                            if (maxDeform > 0)
                            {
                                if ((verts[i] - permaVerts[i]).magnitude > maxDeform)
                                {
                                    verts[i] = permaVerts[i] + ((verts[i] - permaVerts[i]).normalized * maxDeform);
                                }
                            }
                        }

                    }
                }

                mesh_deformed.vertices = verts;
                mesh_deformed.RecalculateNormals();
                mesh_deformed.RecalculateBounds();
            }
        }


	}
}
