// Part of the stand-in for the Unity engine (UnityEngine): the engine components that keep their
// settings but draw and simulate nothing: Camera (its size, screen to viewport points), Renderer
// with Material, Collider/BoxCollider, ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] internal float m_OrthographicSize = 5f;

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		internal Material() { }
		internal Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.m_props) m_props[p.Key] = p.Value;
		}

		public Texture mainTexture { get { return m_props.TryGetValue("_MainTex", out object v) ? v as Texture : null; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
	}

	public class Renderer : Component
	{
		[SerializeField] internal Material m_Material;
		bool m_instanced;

		/// <summary>This renderer's own copy of its material (made on first use).</summary>
		public Material material
		{
			get
			{
				if (!m_instanced)
				{
					Material shared = m_Material ?? new Material { name = "Default-Material" };
					m_Material = new Material(shared) { name = shared.name + " (Instance)" };
					m_instanced = true;
				}
				return m_Material;
			}
		}
	}

	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] internal Vector3 m_Size = Vector3.one;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}

	public sealed class ParticleSystem : Component { }
}
