// Stand-in for the Unity engine (not rebuilt): renderers, audio, animation, particles and UI components
// that hold the values the scripts set and read; nothing is drawn or played.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		public float startWidth, endWidth;
		public Color startColor, endColor;
		Vector3[] positions = new Vector3[2];
		public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1, startSpeed = 5, startLifetime = 5;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		/// <summary>
		/// Clear has an empty body in this stub, unlike Unity, where it removes every live particle
		/// from the system.
		/// </summary>
		public void Clear() { }
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying { get; private set; }
		/// <summary>
		/// In this stub Play always returns true. Unity returns false when there is no default clip
		/// to play.
		/// </summary>
		public bool Play() => isPlaying = true;
		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioListener : Behaviour { }
	public class Camera : Behaviour { }
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public float fillAmount = 1;
	}

	public class Selectable : MonoBehaviour { }

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn = true;
	}

	public class Slider : Selectable
	{
		float max = 1, val;
		public float maxValue { get => max; set { max = value; this.value = val; } }
		public float value { get => val; set => val = Mathf.Clamp(value, 0, max); }
	}

	/// <summary>Holds what a drag leaves: the position and the velocity, which decays each frame.</summary>
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public Vector2 velocity;
		public float horizontalNormalizedPosition;

		void LateUpdate()
		{
			velocity = velocity * Mathf.Pow(0.135f, Time.unscaledDeltaTime);
			if (velocity.magnitude < 1) velocity = Vector2.zero;
		}
	}
}
