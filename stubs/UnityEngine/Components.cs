// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		/// <summary>
		/// Here the bounds are a zero-size box at the object's position, unlike Unity, where a
		/// collider's bounds span its world-space extents.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Only the local scale applies here and rotation is ignored, unlike Unity, where the box's
		/// bounds follow its rotation and the scale it inherits from its parents.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.position + center, Vector3.Scale(size, transform.localScale));
	}

	public class BoxCollider2D : Component { }

	// Built by the host for OnCollisionEnter.
	public class Collision
	{
		public Collision(Collider other) => collider = other;
		public Collider collider { get; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		// Leaves a "One shot audio" object holding the clip and the listener volume it played at.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.volume = AudioListener.volume;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		bool playing;
		float startTime;
		public bool isPlaying => playing && Time.time < startTime + duration;
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() => playing = false;
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; }
		public int height { get; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
	}

	public class Canvas : Behaviour
	{
		/// <summary>
		/// This does nothing here, whereas Unity applies pending layout and canvas updates.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	// GUI.Label records into EngineHost.DrawnLabels with the colour at the time.
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect position, string text) => EngineHost.DrawnLabels.Add((text, color));
	}
}
