// Part of the stand-in for the Unity engine (UnityEngine): the engine components that keep their
// settings but draw and simulate nothing: Camera (plain orthographic/perspective point math),
// Renderer with Material and Shader, Collider/BoxCollider, ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] internal float m_OrthographicSize = 5f;
		[SerializeField] internal bool m_Orthographic;
		[SerializeField] internal float m_FieldOfView = 60f;
		[SerializeField] internal float m_Depth;
		[SerializeField] internal float m_Near = 0.3f, m_Far = 1000f;
		[SerializeField] internal Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
		public int pixelWidth { get { return (int)(Screen.width * m_Rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * m_Rect.height); } }
		public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } }

		/// <summary>The enabled camera tagged MainCamera; a scene has one, so it is made when absent.</summary>
		public static Camera main
		{
			get
			{
				Camera found = null;
				Engine.Visit((go, active) => active && go.tag == "MainCamera" && (found = go.FindComponent(typeof(Camera)) as Camera) != null && found.enabled);
				if (found != null && found.enabled) return found;
				GameObject made = Materializer.Make("Main Camera", null, 0);
				made.tag = "MainCamera";
				return (Camera)(made.FindComponent(typeof(Camera)) ?? made.AddComponent(typeof(Camera)));
			}
		}

		// half extents of the view at distance z in front of the camera
		Vector2 Half(float z)
		{
			float h = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 half = Half(v.z);
			return transform.TransformPoint(new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			Vector2 half = Half(local.z);
			return new Vector3(half.x == 0f ? 0.5f : (local.x / half.x + 1f) * 0.5f, half.y == 0f ? 0.5f : (local.y / half.y + 1f) * 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 3000;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> p in source.m_props) m_props[p.Key] = p.Value;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return m_props.TryGetValue(propertyName, out object v) ? v as Texture : null; }
		public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }
		public Color GetColor(string propertyName) { return m_props.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
		public float GetFloat(string propertyName) { return m_props.TryGetValue(propertyName, out object v) && v is float f ? f : 0f; }
	}

	public class Renderer : Component
	{
		[SerializeField] internal Material m_Material;
		[SerializeField] internal bool m_Enabled = true;
		bool m_instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get { return m_Material ?? (m_Material = new Material((Shader)null) { name = "Default-Material" }); } set { m_Material = value; m_instanced = false; } }
		/// <summary>This renderer's own copy of its material (made on first use).</summary>
		public Material material
		{
			get
			{
				if (!m_instanced) { m_Material = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; m_instanced = true; }
				return m_Material;
			}
			set { m_Material = value; m_instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] internal Vector3 m_Size = Vector3.one;
		[SerializeField] internal Vector3 m_Center;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
	}

	public sealed class ParticleSystem : Component
	{
		bool m_playing;
		[SerializeField] internal bool m_Loop = true;
		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public bool isPaused { get; private set; }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public void Play() { m_playing = true; isPaused = false; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.Play(); }
		public void Stop() { m_playing = false; isPaused = false; }
		public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.Stop(); }
		public void Pause() { isPaused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}
}
