/*
 * A tk2d sprite that draws only a fraction of its image. On a four-vertex quad, fillValue pulls
 * one edge toward the opposite one, and FixUVs pulls the matching texture coordinates by the same
 * fraction, so the image is cropped rather than squeezed. Build creates the mesh arrays from the
 * current sprite definition and uploads everything. The UpdateGeometry, UpdateVertices and
 * UpdateColors overrides refresh the whole mesh, its positions and UVs, or its colours. getIndices
 * picks the moving edge from fillDirection and isFillInverted.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	[AddComponentMenu("2D Toolkit/Sprite/tk2dFilledSprite")]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	[ExecuteInEditMode]
	public class tk2dFilledSprite : tk2dBaseSprite
	{

		private Mesh mesh;
		private Vector3[] meshVertices;
		private Vector3[] meshNormals;
		private Vector4[] meshTangents;
		private Color32[] meshColors;

		public FillDirection fillDirection = FillDirection.Horizontal;
		/// <summary>
		/// Fraction of the quad kept, applied to positions and UVs alike: 1 shows the full sprite
		/// and 0 collapses the moving edge onto the fixed one.
		/// </summary>
		public float fillValue = 1f;
		public bool isFillInverted = false;

		public enum FillDirection { Horizontal, Vertical };

		private void Awake()
		{
			base.Awake();
			mesh = new Mesh();
			mesh.MarkDynamic();
			mesh.hideFlags = HideFlags.DontSave;
			GetComponent<MeshFilter>().mesh = mesh;

			if (Collection)
			{
				if (_spriteId < 0 || _spriteId >= Collection.Count)
				{
					_spriteId = 0;
				}
				
				Build();
			}

		}

		protected void OnDestroy()
		{
			if (mesh)
			{
				Destroy(mesh);
			}
			if (meshColliderMesh)
			{
				Destroy(meshColliderMesh);
			}
		}

		// Setup data
		public override void Build()
		{
			tk2dSpriteDefinition sprite = collectionInst.spriteDefinitions[spriteId];

			// Colours share the vertex count. Normals and tangents stay empty unless the
			// definition has them, and SetPositions copies them only when the counts match.
			meshVertices = new Vector3[sprite.positions.Length];
			meshColors = new Color32[sprite.positions.Length];
			meshNormals = new Vector3[0];
			meshTangents = new Vector4[0];
			
			if (sprite.normals != null && sprite.normals.Length > 0) {
				meshNormals = new Vector3[sprite.normals.Length];
			}
			
			if (sprite.tangents != null && sprite.tangents.Length > 0) {
				meshTangents = new Vector4[sprite.tangents.Length];
			}
			
			SetPositions(meshVertices, meshNormals, meshTangents);

			SetColors(meshColors);

			// if the mesh's been nuked, rebuild it
			if (mesh == null) {
				mesh = new Mesh();
				mesh.MarkDynamic();
				mesh.hideFlags = HideFlags.DontSave;
				GetComponent<MeshFilter>().mesh = mesh;
			}

			// Clearing first lets the new vertex array differ in length from the old triangles
			// without Unity rejecting the assignment.
			mesh.Clear();
			mesh.vertices = meshVertices;
			mesh.normals = meshNormals;
			mesh.tangents = meshTangents;
			mesh.colors32 = meshColors;
			mesh.uv = sprite.uvs;
			// Runs after mesh.vertices is set, because it checks mesh.vertexCount.
			FixUVs();
			mesh.triangles = sprite.indices;
			mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
			
			UpdateMaterial();
			CreateCollider();
		}

		public static tk2dFilledSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
		{
			return AddComponent<tk2dFilledSprite>(go, spriteCollection, spriteId);
		}
		
		public static tk2dFilledSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
		{
			return AddComponent<tk2dFilledSprite>(go, spriteCollection, spriteName);
		}
		
		public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			return CreateFromTexture<tk2dFilledSprite>(texture, size, region, anchor);
		}
		
		protected override void UpdateGeometry() {
			UpdateGeometryImpl();
		}
		
		protected override void UpdateColors() {
			UpdateColorsImpl();
		}
		
		protected override void UpdateVertices() {
			UpdateVerticesImpl();
		}

		protected void UpdateColorsImpl() {
			if (mesh == null || meshColors == null || meshColors.Length == 0) {
				return;
			}
			SetColors(meshColors);
			mesh.colors32 = meshColors;
		}

		protected void UpdateVerticesImpl() {
			tk2dSpriteDefinition sprite = collectionInst.spriteDefinitions[spriteId];

			// Reuses meshVertices at its existing length and does not reset triangles, so it
			// assumes the vertex count has not changed; UpdateGeometryImpl handles a resize.
			if (mesh == null || meshVertices == null || meshVertices.Length == 0) {
				return;
			}
			
			if (sprite.normals.Length != meshNormals.Length) {
				if (sprite.normals != null && sprite.normals.Length > 0) {
					meshNormals = new Vector3[sprite.normals.Length];
				} else {
					meshNormals = new Vector3[0];
				}
			}
			if (sprite.tangents.Length != meshTangents.Length) {
				if (sprite.tangents != null && sprite.tangents.Length > 0) {
					meshTangents = new Vector4[sprite.tangents.Length];
				} else {
					meshTangents = new Vector4[0];
				}
			}
			
			SetPositions(meshVertices, meshNormals, meshTangents);
			mesh.vertices = meshVertices;
			mesh.normals = meshNormals;
			mesh.tangents = meshTangents;
			mesh.uv = sprite.uvs;
			FixUVs();
			mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
		}

		protected void UpdateGeometryImpl() {
			if (mesh == null) {
				return;
			}

			tk2dSpriteDefinition sprite = collectionInst.spriteDefinitions[spriteId];

			// create new arrays if necessary
			if (meshVertices == null || meshVertices.Length != sprite.positions.Length) {
				meshVertices = new Vector3[sprite.positions.Length];
				meshColors = new Color32[sprite.positions.Length];
			}
			
			if (meshNormals == null || 												// reference is null
				(sprite.normals != null && meshNormals.Length != sprite.normals.Length)) 	// counts are different
			{
				meshNormals = new Vector3[sprite.normals.Length];
			} else if (sprite.normals == null) {
				meshNormals = new Vector3[0];
			}
			
			if (meshTangents == null || 												// reference is null
				(sprite.tangents != null && meshTangents.Length != sprite.tangents.Length)) 	// counts are different
			{
				meshTangents = new Vector4[sprite.tangents.Length];
			} else if (sprite.tangents == null) {
				meshTangents = new Vector4[0];
			}
			
			SetPositions(meshVertices, meshNormals, meshTangents);
			SetColors(meshColors);

			mesh.Clear();
			mesh.vertices = meshVertices;
			mesh.normals = meshNormals;
			mesh.tangents = meshTangents;
			mesh.colors32 = meshColors;
			mesh.uv = sprite.uvs;
			FixUVs();
			mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
			mesh.triangles = sprite.indices;;
		}

		protected override void UpdateMaterial()
		{
			Renderer rend = GetComponent<Renderer>();
			if (rend.sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst) {
				rend.material = collectionInst.spriteDefinitions[spriteId].materialInst;
			}
		}
		
		protected override int GetCurrentVertexCount() {
			if (meshVertices == null) {
				return 0;
			}
			return meshVertices.Length;
		}
		
		public override void ForceBuild() {
			base.ForceBuild();
			GetComponent<MeshFilter>().mesh = mesh;
		}

		// This takes the sprite definition's positions, multiplies them by the scale, and stores them
		// in the "positions" parameter
		protected override void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents) {
			tk2dSpriteDefinition sprite = collectionInst.spriteDefinitions[spriteId];
			int vCount = GetNumVertices();
			
			for (int i = 0; i < vCount; ++i) {
				positions[i].x = sprite.positions[i].x * _scale.x;
				positions[i].y = sprite.positions[i].y * _scale.y;
				positions[i].z = sprite.positions[i].z * _scale.z;
			}

			// повторно согнуть края у спрайта с наполнением
			if(vCount == 4)
			{
				int[] indices = getIndices();
				// Each pair is (fixed, moving), and the moving vertex ends at fixed + (moving -
				// fixed) * fillValue. With x at 0 and 100 and fillValue 0.25, the moving vertex
				// goes to 100 - 100 * 0.75 = 25.
				positions[indices[1]] -= (positions[indices[1]] - positions[indices[0]]) * (1 - fillValue);
				positions[indices[3]] -= (positions[indices[3]] - positions[indices[2]]) * (1 - fillValue);
			}

			int nCount = sprite.normals.Length;
			// Normals and tangents are copied only when the target array already matches the
			// definition's count; otherwise they are left unchanged.
			if (normals.Length == nCount) {
				for (int i = 0; i < nCount; ++i) {
					normals[i] = sprite.normals[i];
				}
			}

			int tCount = sprite.tangents.Length;
			if (tangents.Length == tCount) {
				for (int i = 0; i < tCount; ++i) {
					tangents[i] = sprite.tangents[i];
				}
			}
		}

		[ContextMenu("TEMP")]
		public void temp()
		{
			// Editor aid from the context menu: creates one cube per mesh vertex, named by its
			// index, scaled by 20 and parented to this sprite.
			for(int i = 0; i < mesh.vertices.Length; i++)
			{
				Vector3 vertex = mesh.vertices[i];
				GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
				obj.transform.parent = transform;
				obj.transform.localPosition = vertex;
				obj.transform.localScale = Vector3.one * 20f;
				obj.name = i.ToString();
			}
		}

		public override void ReshapeBounds(Vector3 dMin, Vector3 dMax)
		{
			float thresholdScale = 0.1f;

			tk2dSpriteDefinition sprite = CurrentSprite;
			Vector3 absOldScale = new Vector3(Mathf.Abs(_scale.x), Mathf.Abs(_scale.y), Mathf.Abs(_scale.z));
			// temp is the lower corner of the scaled untrimmed bounds: untrimmedBoundsData[0]
			// scaled, minus half of untrimmedBoundsData[1] scaled by the absolute scale.
			Vector3 temp = Vector3.Scale(sprite.untrimmedBoundsData[0], _scale) - 0.5f * Vector3.Scale(sprite.untrimmedBoundsData[1], absOldScale);
			// target is the new size divided by the unscaled size, which is the new absolute
			// scale.
			Vector3 target = Vector3.Scale(sprite.untrimmedBoundsData[1], absOldScale) + dMax - dMin;
			target.x /= sprite.untrimmedBoundsData[1].x;
			target.y /= sprite.untrimmedBoundsData[1].y;

			// Shrinking below a tenth of a texel keeps the old scale on that axis and drops the
			// offset there.
			if (sprite.untrimmedBoundsData[1].x * target.x < sprite.texelSize.x * thresholdScale && target.x < absOldScale.x) {
				dMin.x = 0;
				target.x = absOldScale.x;
			}
			if (sprite.untrimmedBoundsData[1].y * target.y < sprite.texelSize.y * thresholdScale && target.y < absOldScale.y) {
				dMin.y = 0;
				target.y = absOldScale.y;
			}

			// A zero old scale gives a factor of 0 instead of dividing by zero.
			Vector2 scaleFactor = new Vector2(Mathf.Approximately(absOldScale.x, 0) ? 0 : target.x / absOldScale.x, Mathf.Approximately(absOldScale.y, 0)?0:target.y / absOldScale.y);

			Vector3 oldTemp = new Vector3(temp.x * scaleFactor.x, temp.y * scaleFactor.y);
			// Example: size 100 centred at 0, scale 1, dMax.x 50 and dMin 0 give target.x 1.5,
			// temp.x -50 and oldTemp.x -75, so pos.x is 25. The centre moves right by 25, and the
			// 150-wide sprite keeps its left edge at -50.
			Vector3 pos = dMin + temp - oldTemp;
			pos.z = 0;
			transform.position = transform.TransformPoint(pos);
			scale = new Vector3(_scale.x * scaleFactor.x, _scale.y * scaleFactor.y, _scale.z);
		}

		protected void FixUVs()
		{
			if(mesh.vertexCount != 4)
				return;

			// Starting from the definition's UVs each time keeps repeated calls from shrinking the
			// UVs again.
			mesh.uv = collectionInst.spriteDefinitions[spriteId].uvs;

			Vector2[] uvs = new Vector2[mesh.uv.Length];
			for(int i = 0; i < uvs.Length; i++)
				uvs[i] = mesh.uv[i];

			int[] indices = getIndices();

			// Same pair rule as SetPositions, so the texture is cut at the same fraction as the
			// geometry.
			uvs[indices[1]] -= (mesh.uv[indices[1]] - mesh.uv[indices[0]]) * (1 - fillValue);
			uvs[indices[3]] -= (mesh.uv[indices[3]] - mesh.uv[indices[2]]) * (1 - fillValue);

			mesh.uv = uvs;
		}

		private void swap(ref int a, ref int b)
		{
			int temp = a;
			a = b;
			b = temp;
		}

		private int[] getIndices()
		{
			// Horizontal pairs are (0,1) and (2,3), and vertical pairs are (0,2) and (1,3).
			// Inverting swaps each pair, so the other end of the quad moves.
			int[] indices = new int[4];

			if(fillDirection == FillDirection.Horizontal)
			{
				indices[0] = 0;
				indices[1] = 1;
				indices[2] = 2;
				indices[3] = 3;
			}
			else if(fillDirection == FillDirection.Vertical)
			{
				indices[0] = 0;
				indices[1] = 2;
				indices[2] = 1;
				indices[3] = 3;
			}
			if(isFillInverted)
			{
				swap(ref indices[0], ref indices[1]);
				swap(ref indices[2], ref indices[3]);
			}
			return indices;
		}
	}
}
