// Stand-in for the Unity engine (part 6: cameras, canvases, sound, animation, renderers, colliders, assets).
using System;
using System.Collections.Generic;

#pragma warning disable CS0649 // fields set by descriptors through reflection

namespace UnityEngine
{
	/// <summary>
	/// Keeps Unity component properties in serialized fields, and many calls do nothing here.
	/// ScreenPointToRay returns a ray from the given point along +z, and ScreenToWorldPoint returns
	/// its input unchanged, unlike Unity, which projects both through the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindAll(typeof(Camera)))
					if (((Camera)o).m_Enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0f, 0f, 1f)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_WorldCamera;
		[SerializeField] int m_SortingOrder;
		public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }
		[SerializeField] float m_Length;
		public float length { get { return m_Length; } }
	}
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		/// <summary>
		/// isPlaying is always false, and Play, Stop and PlayOneShot do nothing in this stub,
		/// unlike Unity, which plays the clip and reports it as playing.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public sealed class AnimationState
	{
		public float time { get; set; }
		public float speed { get; set; } = 1f;
	}
	// The only part of a clip kept here is which objects it shows and hides (its art is missing).
	[Serializable]
	public class AnimationClip
	{
		public string name;
		public List<GameObject> show;
		public List<GameObject> hide;
	}
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		[SerializeField] List<AnimationClip> clips;
		public bool Play(string animation)
		{
			AnimationClip clip = clips == null ? null : clips.Find(c => c.name == animation);
			if (clip == null) return false;
			foreach (GameObject go in clip.show) if (go != null) go.SetActive(true);
			foreach (GameObject go in clip.hide) if (go != null) go.SetActive(false);
			return true;
		}
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState();
				return s;
			}
		}
	}

	public class ParticleSystem : Component
	{
		[SerializeField] bool m_EnableEmission = true;
		public void Play() { }
		public void Play(bool withChildren) { }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// bounds is always a unit box at the origin in this stub, unlike Unity, which gives the
		/// collider's world-space bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds { m_Size = new Vector3(1f, 1f, 1f) }; } }
	}
	public class BoxCollider : Collider { }

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 2, m_Height = 2;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}
	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public bool IsCreated() { return true; }
		public void Release() { }
	}
	public class Material : Object { internal Material() { } }

	public class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		[SerializeField] Vector2 m_Pivot;
		[SerializeField] float m_PixelsPerUnit = 100f;
		internal Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
	}
}
