// Stand-in for the Unity engine: camera, animator, renderers, assets, sound and saved preferences.
// Nothing is drawn; the sound device prints what it plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The camera on the object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					Camera camera = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && go.activeInHierarchy && camera != null) { return camera; }
				}
				return null;
			}
		}
	}

	public class Animator : Behaviour
	{
		class ClipEvent
		{
			public string parameter, method;
			public float delay;
			public object[] arguments;
		}

		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		List<ClipEvent> clipEvents = new List<ClipEvent>();
		List<(ClipEvent clipEvent, float elapsed)> playing = new List<(ClipEvent, float)>();

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			bools[name] = value;
			if (!was && value)
			{
				foreach (ClipEvent e in clipEvents) { if (e.parameter == name) { playing.Add((e, 0)); } }
			}
			else if (!value)
			{
				playing.RemoveAll(p => p.clipEvent.parameter == name);
			}
		}

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		// The stand-in plays no transitions.
		public bool IsInTransition(int layerIndex) { return false; }

		// A clip's animation event: when the bool parameter turns true, the method is called on the
		// scripts of this object after delay seconds of game time, with the int argument if given.
		public void AddClipEvent(string parameter, string method, float delay, int? argument = null)
		{
			clipEvents.Add(new ClipEvent { parameter = parameter, method = method, delay = delay, arguments = argument.HasValue ? new object[] { argument.Value } : new object[0] });
		}

		internal void Tick(float deltaTime)
		{
			for (int i = 0; i < playing.Count; i++) { playing[i] = (playing[i].clipEvent, playing[i].elapsed + deltaTime); }
			foreach ((ClipEvent e, float elapsed) p in playing.ToArray())
			{
				if (p.elapsed >= p.e.delay)
				{
					playing.Remove(p);
					Engine.SendMessage(gameObject, p.e.method, p.e.arguments);
				}
			}
		}

		internal override void Cloned()
		{
			bools = new Dictionary<string, bool>(bools);
			clipEvents = new List<ClipEvent>(clipEvents);
			playing = new List<(ClipEvent, float)>(playing);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object { }

	public class Material : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioSource : Behaviour
	{
		// The sound device: one line for each sound played.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine("sound " + clip.name + " " + volumeScale.ToString(CultureInfo.InvariantCulture));
		}
	}

	// Kept as key=value lines in PlayerPrefs.txt in the working folder.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		static void Set(string key, string value)
		{
			List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
			lines.RemoveAll(l => l.StartsWith(key + "="));
			lines.Add(key + "=" + value);
			File.WriteAllLines(file, lines);
		}
	}
}
