// Stand-in for the game engine's renderers, sound, animation, cursor and console: each records what it
// is told, so a run or a test can read it back, and draws or plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Component
	{
		readonly Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}

	public class TrailRenderer : Component
	{
	}

	public class ParticleSystem : Component
	{
		public int particleCount { get; private set; }

		public void Emit(int count)
		{
			particleCount += count;
		}
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		public void SetTrigger(string name)
		{
			parameters[name] = true;
		}

		public bool GetBool(string name)
		{
			return parameters.TryGetValue(name, out bool value) && value;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
