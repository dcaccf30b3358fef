/*
 * Supplies a mesh's vertices, normals and vertex colours rotated and moved by this object's
 * transform, for both plain MeshFilter meshes and skinned meshes. Awake runs Initialize, which
 * decides the mesh type. For a SkinnedMeshRenderer, Initialize also precomputes per-bone lists of
 * bind-space vertex positions and weights. GetVertices uses those lists on every call to rebuild
 * skinned positions from the bones' current matrices. When neither component was found, the
 * getters return null and SetMeshColors does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class aeMesh : aeMonoBehaviourBase
{
	protected enum eMeshType {
		None,
		Mesh,
		Skin
	};

	/// <summary>
	/// Holds the vertices that one bone influences, each with its position already moved into that
	/// bone's bind space.
	/// </summary>
	protected class BoneWeightList
	{
		private Transform			m_bone_trans;
		private List<VertexWeight>	m_weights;

		public BoneWeightList( Transform bone_trans )
		{
			m_bone_trans	= bone_trans;
			m_weights		= new List<VertexWeight>();
		}

		public Transform GetBoneTransform()
		{
			return( m_bone_trans );
		}
		public List<VertexWeight> GetWeightList()
		{
			return( m_weights );
		}
	}
	protected class VertexWeight
	{
		private int		m_index;
		private Vector3	m_position;
		private float	m_weight;

		public VertexWeight( int index, Vector3 position, float weight )
		{
			m_index		= index;
			m_position	= position;
			m_weight	= weight;
		}

		public int GetIndex()
		{
			return( m_index );
		}
		public Vector3 GetPosition()
		{
			return( m_position );
		}
		public float GetWeight()
		{
			return( m_weight );
		}
	}
	

	/// <summary>
	/// Stays None when Initialize finds neither renderer, and every public accessor checks it
	/// first.
	/// </summary>
	protected eMeshType						m_mesh_type;
	protected Mesh							m_mesh;
	protected aeMesh.BoneWeightList[]		m_bone_weight;


	protected void Awake()
	{
		Initialize();
	}


	private void Initialize()
	{
		m_mesh_type = eMeshType.None;
		// A skinned renderer takes precedence: a MeshFilter on the same object only triggers a
		// warning and is otherwise ignored.
		if( aeGameObject.GetComponent<SkinnedMeshRenderer>( gameObject ) ) {
			m_mesh_type = eMeshType.Skin;
			SkinnedMeshRenderer skin = aeGameObject.GetComponent<SkinnedMeshRenderer>( gameObject );
			m_bone_weight = CreateBoneWeights( skin );
			m_mesh = skin.sharedMesh;
		}
		if( aeGameObject.GetComponent<MeshFilter>( gameObject ) ) {
			if( m_mesh_type == eMeshType.Skin ) {
				aeDebug.Warning( "SkinnedMeshRenderer and MeshFilter added" );
			} else {
				m_mesh_type = eMeshType.Mesh;
				m_mesh = aeGameObject.GetComponent<MeshFilter>( gameObject ).sharedMesh;
			}
		}
	}


	public Vector3[] GetVertices()
	{
		if( m_mesh_type == eMeshType.None )	return( null );

		// The skinned path starts from a zeroed array because ApplyBoneWeights adds each weighted
		// contribution into it.
		Vector3[] vertices = new Vector3[ m_mesh.vertices.Length ];
		if( m_mesh_type == eMeshType.Skin ) {
			vertices = ApplyBoneWeights( vertices );
		} else {
			vertices = m_mesh.vertices;
		}

		for( int i = 0; i < vertices.Length; ++ i ) {
			// Blended skinned positions come out in world space, so they are first converted to
			// local space. Then both mesh types receive the same rotation and translation, and
			// this transform's scale is not reapplied.
			if( m_mesh_type == eMeshType.Skin )	vertices[ i ] = transform.InverseTransformPoint( vertices[ i ] );
			vertices[ i ] = transform.rotation * vertices[ i ];
			vertices[ i ] += transform.position;
		}

		return( vertices );
	}
	public Vector3[] GetNormal()
	{
		if( m_mesh_type == eMeshType.None )	return( null );

		Vector3[] normals = m_mesh.normals;

		for( int i = 0; i < normals.Length; ++ i ) {
			// Normals are directions, so they are only rotated and never translated.
			normals[ i ] = transform.rotation * normals[ i ];
		}

		return( normals );
	}
	public Color[] GetMeshColors()
	{
		if( m_mesh_type == eMeshType.None )	return( null );

		return( m_mesh.colors );
	}
	public void SetMeshColors( Color[] colors )
	{
		if( m_mesh_type == eMeshType.None )	return;

		// The colours go to the shared mesh taken in Initialize, so every object using that mesh
		// sees the change.
		m_mesh.colors = colors;
	}


	/// <summary>
	/// Linear blend skinning. For example, a vertex with weight 0.75 on bone A and 0.25 on bone B
	/// gets 0.75 × A.localToWorld × pA plus 0.25 × B.localToWorld × pB, where pA and pB are its
	/// bind-space positions.
	/// </summary>
	protected Vector3[] ApplyBoneWeights( Vector3[] vector )
	{
		if( vector != null ) {
			foreach( BoneWeightList bw in m_bone_weight ) {
				Matrix4x4 matrix = bw.GetBoneTransform().localToWorldMatrix;
				foreach( VertexWeight vw in bw.GetWeightList() ) {
					vector[ vw.GetIndex() ] += matrix.MultiplyPoint3x4( vw.GetPosition() ) * vw.GetWeight();
				}
			}
		}

		return( vector );
	}
	/// <summary>
	/// Each of a vertex's up to four influences with nonzero weight is added to its bone's list.
	/// The loop relies on boneWeights lining up with vertices by index and on bone indices falling
	/// inside skin.bones.
	/// </summary>
	private BoneWeightList[] CreateBoneWeights( SkinnedMeshRenderer skin )
	{
		Vector3[] vertices		= skin.sharedMesh.vertices;
		Matrix4x4[] bindposes	= skin.sharedMesh.bindposes;
		BoneWeight[] weights	= skin.sharedMesh.boneWeights;

		BoneWeightList[] weight = new BoneWeightList[ skin.bones.Length ];
		for( int i = 0; i < skin.bones.Length; ++ i ) {
			weight[ i ] = new BoneWeightList( skin.bones[ i ] );
		}
		for( int i = 0; i < vertices.Length; ++ i ) {
			BoneWeight bw = weights[ i ];
			if( bw.weight0 != 0f ) {
				Vector3 position = bindposes[ bw.boneIndex0 ].MultiplyPoint3x4( vertices[ i ] );
				weight[ bw.boneIndex0 ].GetWeightList().Add( new VertexWeight( i, position, bw.weight0 ) );
			}
			if( bw.weight1 != 0f ) {
				Vector3 position = bindposes[ bw.boneIndex1 ].MultiplyPoint3x4( vertices[ i ] );
				weight[ bw.boneIndex1 ].GetWeightList().Add( new VertexWeight( i, position, bw.weight1 ) );
			}
			if( bw.weight2 != 0f ) {
				Vector3 position = bindposes[ bw.boneIndex2 ].MultiplyPoint3x4( vertices[ i ] );
				weight[ bw.boneIndex2 ].GetWeightList().Add( new VertexWeight( i, position, bw.weight2 ) );
			}
			if( bw.weight3 != 0f ) {
				Vector3 position = bindposes[ bw.boneIndex3 ].MultiplyPoint3x4( vertices[ i ] );
				weight[ bw.boneIndex3 ].GetWeightList().Add( new VertexWeight( i, position, bw.weight3 ) );
			}
		}

		return( weight );
	}


	/// <summary>
	/// Drops the mesh and bone-weight references before the base class runs its own teardown.
	/// </summary>
	public override void OnDestroy()
	{
		m_mesh			= null;
		m_bone_weight	= null;

		base.OnDestroy();
	}
}
