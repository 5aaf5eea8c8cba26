/*
 * Builds a nine-sliced quad mesh from a sprite's borders, so the corners keep their texture area
 * while the middle row and column take the rest. Start finds or adds the MeshFilter and
 * MeshRenderer and builds the mesh. It makes a material only when the renderer has none.
 * UpdateData reruns Start, so the mesh is rebuilt in the editor as well as at run time.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SlicedSprite : MonoBehaviour {

	private MeshFilter meshFilter;
	private Mesh mesh;
	private MeshRenderer meshRenderer;
	private Material mat;

	[SerializeField]
	public Sprite sprite;
	[SerializeField]
	public Vector2 size;

	void Start () {

		meshFilter = this.GetComponent<MeshFilter> ();
		if (meshFilter == null) {
			this.gameObject.AddComponent<MeshFilter> ();
			meshFilter = this.GetComponent<MeshFilter> ();
		}

		meshRenderer = this.GetComponent<MeshRenderer> ();
		if (meshRenderer == null) {
			this.gameObject.AddComponent<MeshRenderer> ();
			meshRenderer = this.GetComponent<MeshRenderer> ();
		}

		CreateMesh ();
		mat = meshRenderer.sharedMaterial;
		if (mat == null) {
			CreateMaterial ();
		}
	}

	/// <summary>
	/// Lays out a 4 by 4 vertex grid inside a unit square centred on the origin, with index = row *
	/// 4 + column and rows going bottom to top. Each border becomes a fraction of the sprite's
	/// rect: for xMax 100 with left and right borders of 20, the inner columns sit at x -0.3 and
	/// 0.3.
	/// </summary>
	void CreateMesh(){
		mesh = new Mesh ();
		mesh.name = "newMesh";

		//abcd
		//efgh
		//ijkl
		//mnop

		int columns = 3;
		int rows = 3;
		int columnVertexCount = columns + 1;
		int rowVertexCount = rows + 1;
		// Nine cells with two triangles each use six indices per cell: 54 indices over 16
		// vertices.
		int tric_count = columns * rows * 6;
		int vet_count = columnVertexCount * rowVertexCount;
		Vector3[] newVertices = new Vector3[vet_count];
		Vector2[] newUV = new Vector2[vet_count];
		int[] newTriangles = new int[tric_count];
		float x = sprite.rect.xMax;
		float y = sprite.rect.yMax;

		float border_left_vetX = sprite.border.x / x - 0.5f;
		float border_right_vetX = (x - sprite.border.z) / x - 0.5f;
		float border_ba_vetY = sprite.border.y / y - 0.5f;
		float border_up_vetY = (y - sprite.border.w) / y - 0.5f;

		// UVs use the same fractions as the vertices but without the -0.5 shift, so they span 0 to
		// 1; the border example above gives 0.2 and 0.8.
		float border_left_uvX = sprite.border.x / x;
		float border_right_uvX = (x - sprite.border.z) / x ;
		float border_ba_uvY = sprite.border.y / y;
		float border_up_uvY = (y - sprite.border.w) / y;

		BoxLog.debug ((border_left_vetX + ""  + " " + border_right_vetX+ "  " + border_ba_vetY + "  " + border_up_vetY));
		BoxLog.debug ((border_left_uvX + ""  + " " + border_right_uvX+ "  " + border_ba_uvY + "  " + border_up_uvY));

		newVertices [0] = new Vector3(-0.5f, -0.5f, 0f);
		newVertices [1] = new Vector3(border_left_vetX, -0.5f, 0f);
		newVertices [2] = new Vector3(border_right_vetX, -0.5f, 0f);
		newVertices [3] = new Vector3(0.5f, -0.5f, 0f);

		newVertices [4] = new Vector3(-0.5f,border_ba_vetY, 0f);
		newVertices [5] = new Vector3(border_left_vetX,border_ba_vetY, 0f);
		newVertices [6] = new Vector3(border_right_vetX, border_ba_vetY, 0f);
		newVertices [7] = new Vector3(0.5f,border_ba_vetY, 0f);

		newVertices [8] = new Vector3(-0.5f, border_up_vetY, 0f);
		newVertices [9] = new Vector3(border_left_vetX, border_up_vetY, 0f);
		newVertices [10] = new Vector3(border_right_vetX, border_up_vetY, 0f);
		newVertices [11] = new Vector3(0.5f, border_up_vetY, 0f);

		newVertices [12] = new Vector3(-0.5f, 0.5f, 0f);
		newVertices [13] = new Vector3(border_left_vetX, 0.5f, 0f);
		newVertices [14] = new Vector3(border_right_vetX, 0.5f, 0f);
		newVertices [15] = new Vector3(0.5f, 0.5f, 0f);



		newUV [0] = new Vector2(0,0);
		newUV [1] = new Vector2(border_left_uvX,0);
		newUV [2] = new Vector2(border_right_uvX, 0);
		newUV [3] = new Vector2(1, 0);

		newUV [4] = new Vector2(0, border_ba_uvY);
		newUV [5] = new Vector2(border_left_uvX, border_ba_uvY);
		newUV [6] = new Vector2(border_right_uvX, border_ba_uvY);
		newUV [7] = new Vector2(1,border_ba_uvY);

		newUV [8] = new Vector2(0, border_up_uvY);
		newUV [9] = new Vector2(border_left_uvX, border_up_uvY);
		newUV [10] = new Vector2(border_right_uvX, border_up_uvY);
		newUV [11] = new Vector2(1, border_up_uvY);

		newUV [12] = new Vector2(0,1);
		newUV [13] = new Vector2(border_left_uvX,1);
		newUV [14] = new Vector2(border_right_uvX, 1);
		newUV [15] = new Vector2(1,1);

		int t_count = 0;
		for (int i = 0; i < rows; i++) {
			for (int j = 0; j < columns; j++) {
				// For cell i=0, j=0 this gives triangles 0,4,1 and 4,5,1: lower-left, upper-left
				// and lower-right corners, then upper-left, upper-right and lower-right.
				newTriangles [t_count] =  (i * columnVertexCount) +j;
				newTriangles [t_count+1] =  ((i+1) * columnVertexCount) + j;
				newTriangles [t_count+2] = (i * columnVertexCount) + j + 1;
				newTriangles [t_count+3] = ((i+1) * columnVertexCount) + j;
				newTriangles [t_count+4] = ((i+1) * columnVertexCount) + j + 1;
				newTriangles [t_count+5] = (i * columnVertexCount) + j + 1;
				t_count += 6;
			}
		}


		
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		// Normals are recalculated after the triangles are assigned, since they are computed from
		// the triangle list.
		mesh.RecalculateNormals ();
		meshFilter.sharedMesh = mesh;
		mesh.RecalculateBounds ();
	}

	void CreateMaterial(){
		// The sprite's texture goes into _MainTex of an Unlit/Transparent material, which becomes
		// the renderer's shared material.
		mat = new Material(Shader.Find("Unlit/Transparent"));
		if (sprite != null) {
			mat.SetTexture("_MainTex",sprite.texture);
			BoxLog.debug("_MainTex");
		}
		meshRenderer.sharedMaterial = mat;
	}

	public void UpdateData(){
		BoxLog.debug ("reflash");
		Start ();
	}
}
