// Stand-in for the Unity engine: physics bodies and colliders, plain holders for rendering, sound
// and animation, and the camera. Nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;

		// Turning is not simulated: the torque is kept as angular velocity.
		public void AddTorque(Vector3 torque) { angularVelocity += torque; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The box that the transform's position and scale give.
		internal virtual void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale, half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
			min = transform.position - half;
			max = transform.position + half;
		}
	}

	public class BoxCollider : Collider { }

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) {
				base.Bounds(out min, out max);
				return;
			}
			Vector3[] points = sharedMesh.vertices.Select(v => transform.TransformPoint(v)).ToArray();
			min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
			max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
		}
	}

	public class Collision
	{
		public Collider collider;

		internal Collision(Collider collider) { this.collider = collider; }

		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The nearest enabled collider on an active object that the ray passes through.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject g in Host.SceneObjects())
				foreach (Collider c in g.components.OfType<Collider>()) {
					if (!c.enabled) continue;
					Vector3 min, max;
					c.Bounds(out min, out max);
					float d;
					if (Enters(ray, min, max, out d) && d < hit.distance) hit = new RaycastHit { collider = c, distance = d };
				}
			return hit.collider != null;
		}

		static bool Enters(Ray ray, Vector3 min, Vector3 max, out float near)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			near = 0;
			float far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float a = (lo[i] - o[i]) / dir[i], b = (hi[i] - o[i]) / dir[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far;
		}
	}

	public class Camera : Behaviour
	{
		// Half the view's height at distance 1, for a 60° field of view.
		static readonly float tan = Mathf.Sin(30 * Mathf.Deg2Rad) / Mathf.Cos(30 * Mathf.Deg2Rad);

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get { return Host.SceneObjects().Where(g => g.tag == "MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null && c.enabled); }
		}

		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 point)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((2 * point.x / Screen.width - 1) * tan * aspect, (2 * point.y / Screen.height - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (local.z * tan * aspect) + 1) * Screen.width / 2, (local.y / (local.z * tan) + 1) * Screen.height / 2, local.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		// As in the engine, a renderer's material is its own copy once read.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		Mesh ownMesh;

		public Mesh mesh { get { return ownMesh ?? (ownMesh = new Mesh()); } set { ownMesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text;
		public Font font;
	}

	public class Font : Object
	{
		public Material material;
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.gray;
		public Texture2D texture;
	}

	public class GUISkin : Object { }

	// What an OnGUI call is made for: a mouse or key press of the frame, or the repaint.
	public enum EventType { MouseDown, KeyDown, Repaint }

	public class Event
	{
		public static Event current;
		public EventType type;
	}

	public static class GUI
	{
		public static GUISkin skin;

		public static void DrawTexture(Rect position, Texture2D image) { }

		// True in the call for mouse button 0 going down inside the rectangle; rows count from the top.
		public static bool Button(Rect position, string text)
		{
			return Event.current.type == EventType.MouseDown && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// Records which clip plays; the host sends an animation's events.
	public class Animation : Behaviour
	{
		[NonSerialized] string playing;

		public bool Play() { playing = ""; return true; }
		public bool Play(string animation) { playing = animation; return true; }
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
		// Plays nothing: there is no sound device.
		public void Play() { }
		public void Pause() { }
		public void Stop() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }

		// A "One shot audio" object that goes when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}
}
