// Stand-in for the Unity engine (UnityEngine): Renderer and MeshRenderer. State only (enabled, material).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_Instanced && (object)m_Material != null)
				{
					Material copy = new Material(m_Material);
					copy.name = m_Material.name + " (Instance)";
					m_Material = copy;
					m_Instanced = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_Instanced = true;
			}
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set
			{
				m_Material = value;
				m_Instanced = false;
			}
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			Renderer r = (Renderer)source;
			enabled = r.enabled;
			m_Material = r.m_Material;
			m_Instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
