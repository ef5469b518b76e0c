// Stand-in for the Unity engine: cameras, lights, renderers, meshes, colliders, particles, canvas
// groups and sound. Nothing is drawn or heard; each holds its values. Not Unity's code.
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// pixelRect is the viewport rect times the screen.
	/// </summary>
	public class Camera : Behaviour {
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float fieldOfView { get; set; } = 60f;

		public Rect pixelRect {
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}
	}

	public class Light : Behaviour {
		public float intensity { get; set; } = 1f;
		public float shadowStrength { get; set; } = 1f;
	}

	public class Material : Object {
		public Material(string name) {
			this.name = name;
		}
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer {
	}

	public class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public int vertexCount {
			get { return vertices.Length; }
		}

		/// <summary>
		/// Joins the vertices of every instance, each moved by its transform.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine) {
			vertices = combine.SelectMany(instance => instance.mesh.vertices.Select(instance.transform.MultiplyPoint3x4)).ToArray();
		}
	}

	public struct CombineInstance {
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component {
		public Mesh mesh { get; set; }

		public Mesh sharedMesh {
			get { return mesh; }
			set { mesh = value; }
		}
	}

	public class BoxCollider : Component {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class ParticleSystem : Component {
		public float startSpeed { get; set; } = 5f;
		public bool enableEmission { get; set; } = true;
	}

	public class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float) lengthSamples / frequency };
		}
	}

	/// <summary>
	/// A playing source stops being isPlaying once its clip's length of game time has passed.
	/// </summary>
	public class AudioSource : Behaviour {
		private bool playing;
		private bool paused;
		private float startedAt;
		private float playedBefore;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public bool isPlaying {
			get { return playing && !paused && clip && playedBefore + Time.time - startedAt < clip.length; }
		}

		public void Play() {
			playing = true;
			paused = false;
			playedBefore = 0f;
			startedAt = Time.time;
		}

		public void Stop() {
			playing = false;
			paused = false;
		}

		public void Pause() {
			if (isPlaying) {
				playedBefore += Time.time - startedAt;
				paused = true;
			}
		}

		public void UnPause() {
			if (paused) {
				paused = false;
				startedAt = Time.time;
			}
		}

		/// <summary>
		/// Plays the clip on a new object at the position, which is destroyed when the clip ends.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			GameObject sound = new GameObject("One shot audio");
			sound.transform.position = position;
			AudioSource source = sound.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Player.Destroy(sound, clip.length);
		}
	}
}
