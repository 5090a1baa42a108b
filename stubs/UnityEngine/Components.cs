// Plain stand-in for the Unity engine: audio, lights, renderers and the UI, without sound or pictures.
namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class TrailRenderer : Renderer {
	}

	public class CanvasGroup : Component {
		public float alpha = 1;
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class Image : Behaviour {
		public Color color = Color.white;
		public Transform rectTransform { get { return transform; } }
	}

	public class Button : Behaviour {
	}
}
