// A plain stand-in for the Unity engine's parts (sound, animator, 2D physics bodies, renderers,
// camera and UI): only the members that the game's scripts, the example and the tests call. Nothing
// is heard or drawn; each part keeps its state so the frame loop and the host can use it. It is not
// Unity; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Every clip started by Play or PlayOneShot, oldest first, for the host to read.
		/// </summary>
		public List<AudioClip> played = new List<AudioClip>();

		public void Play()
		{
			isPlaying = true;
			played.Add(clip);
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			played.Add(oneShot);
		}

		internal override void Cloned()
		{
			base.Cloned();
			played = new List<AudioClip>();
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>
	/// Keeps its parameters; a trigger is a bool that SetTrigger sets and ResetTrigger clears.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }

		internal override void Cloned()
		{
			base.Cloned();
			bools = new Dictionary<string, bool>(bools);
			floats = new Dictionary<string, float>(floats);
		}
	}

	/// <summary>
	/// Moved by the frame loop unless kinematic: velocity, gravity times gravityScale and the forces
	/// added since the last frame over mass.
	/// </summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		public bool isKinematic;
		internal Vector2 force;

		public void AddForce(Vector2 added) { force += added; }
		public void AddRelativeForce(Vector2 added) { force += (Vector2)(transform.rotation * added); }
	}

	/// <summary>
	/// A box of the given size around its object's position, scaled with it.
	/// </summary>
	public sealed class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = new Vector2(1, 1);
	}

	public sealed class Collision2D
	{
	}

	public class Renderer : Component
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Camera : Behaviour
	{
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}

namespace UnityEngine.UI
{
	public sealed class Text : Behaviour
	{
		public string text;
	}

	public sealed class Image : Behaviour
	{
		public Sprite sprite;
	}
}
