// Stand-in for the Unity engine (UnityEngine): Mesh and MeshFilter. State only (uv and bounds).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector2[] uv { get; set; } = new Vector2[0];

		public Bounds bounds { get; set; }

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.uv = (Vector2[])uv.Clone();
			return copy;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;

		// As in Unity, reading mesh gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced && (object)m_Mesh != null)
				{
					m_Mesh = (Mesh)m_Mesh.CloneAsset();
					m_Mesh.name = m_Mesh.name.Replace("(Clone)", " Instance");
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Instanced = true;
			}
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				m_Instanced = false;
			}
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			m_Mesh = ((MeshFilter)source).m_Mesh;
			m_Instanced = false;
		}
	}
}
