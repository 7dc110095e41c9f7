// Stand-in for Unity's engine (UnityEngine), written for this project: assets (Resources, textures, sounds, text, fonts, materials),
// renderers, audio, animation, PlayerPrefs, WWW, Application, Screen, Time, Debug, SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => Encoding.UTF8.GetString(data);
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] exts = { ".png", ".wav", ".txt", ".xml", ".ttf" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			string dir = Dir(Path.GetDirectoryName(path.Replace('\\', '/')) ?? "");
			if (dir == null) return null;
			string stem = Path.GetFileName(path);
			var files = Directory.GetFiles(dir)
				.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase))
				.Select(f => (f, i: Array.IndexOf(exts, Path.GetExtension(f).ToLowerInvariant())))
				.Where(x => x.i >= 0).OrderBy(x => x.i).Select(x => x.f);
			foreach (var file in files)
			{
				Object a = Asset(file);
				if (a != null && type.IsInstanceOfType(a)) return a;
			}
			return null;
		}

		// a folder under the root, matched without regard to case as Unity does
		static string Dir(string rel)
		{
			string d = Engine.ResourcesRoot;
			foreach (var part in rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(d)) return null;
				string exact = Path.Combine(d, part);
				d = Directory.Exists(exact) ? exact : Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase));
				if (d == null) return null;
			}
			return Directory.Exists(d) ? d : null;
		}

		static Object Asset(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".txt" || ext == ".xml") // read afresh: the game writes solutions here
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			lock (cache)
			{
				if (cache.TryGetValue(file, out var a)) return a;
				if (ext == ".wav") a = new AudioClip();
				else if (ext == ".ttf") a = new Font();
				else
				{
					var (w, h) = ImageSize(File.ReadAllBytes(file));
					a = new Texture2D(w, h);
				}
				a.name = Path.GetFileNameWithoutExtension(file);
				return cache[file] = a;
			}
		}

		// width and height from a PNG's IHDR
		static (int, int) ImageSize(byte[] b)
		{
			int Be16(int i) => b[i] << 8 | b[i + 1];
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return (Be16(16) << 16 | Be16(18), Be16(20) << 16 | Be16(22));
			// A file that is not a PNG, or is shorter than 24 bytes, gets a 0 by 0 texture in this
			// stub; Unity decodes the image and reports its real size.
			return (0, 0);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
		}
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
		public void SetTexture(string property, Texture t) => textures[property] = t;
		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
		public void SetColor(string property, Color c) => colors[property] = c;
		public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out var o) ? o : Vector2.zero;
		public void SetTextureOffset(string property, Vector2 o) => offsets[property] = o;
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		/// <summary>
		/// Returns the stored Material itself, so no copy is made on access; Unity's
		/// renderer.material copies the shared material on first use. Here a copy is made only when
		/// AfterClone runs on a cloned object.
		/// </summary>
		public Material material => mats[0];
		public Material[] materials => mats;
		internal override void AfterClone() { mats = mats.Select(m => m != null ? new Material(m) : null).ToArray(); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool playing;
		public bool isPlaying => playing && loop; // nothing is heard: every sound but a looping one has ended
		public void Play() { if (clip != null) { Engine.Played.Add(clip.name); playing = true; } }
		/// <summary>
		/// The delay is ignored and the clip is recorded at once; Unity waits that many samples
		/// before playing.
		/// </summary>
		public void Play(ulong delay) => Play();
		public void Stop() { playing = false; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { if (c != null) Engine.Played.Add(c.name); }
		/// <summary>
		/// The volume is ignored and only the clip's name is recorded; Unity creates a temporary
		/// object that plays the clip at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) => PlayClipAtPoint(c, position);
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AnimationState
	{
		public string name;
		public float normalizedTime;
	}

	// an animation plays at once and is over: it is only recorded ("anim:<name>")
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name]
		{
			get
			{
				var s = states.FirstOrDefault(x => x.name == name);
				// An unknown name adds a new state here, so the indexer never gives null; Unity
				// gives null when no clip has that name.
				if (s == null) states.Add(s = new AnimationState { name = name });
				return s;
			}
		}
		public bool isPlaying => false;
		public bool Play(string name)
		{
			var s = this[name];
			Engine.Played.Add("anim:" + name);
			s.normalizedTime = 1;
			// Always true in this stub; Unity returns false when the animation can't be played,
			// such as when no clip has that name.
			return true;
		}
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		internal override void AfterClone()
		{
			states = states.Select(s => new AnimationState { name = s.name, normalizedTime = s.normalizedTime }).ToList();
		}
	}

	// kept in Engine.PlayerPrefsPath, one "key<TAB>type<TAB>value" a line, written on every change
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static Dictionary<string, object> D
		{
			get { if (prefs == null || loadedFrom != Engine.PlayerPrefsPath) Load(); return prefs; }
		}
		internal static void Load()
		{
			lock (typeof(PlayerPrefs))
			{
				prefs = new Dictionary<string, object>();
				loadedFrom = Engine.PlayerPrefsPath;
				if (!File.Exists(loadedFrom)) return;
				foreach (var line in File.ReadAllLines(loadedFrom))
				{
					var p = line.Split('\t');
					if (p.Length != 3) continue;
					string k = Unescape(p[0]), v = Unescape(p[2]);
					if (p[1] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[k] = i;
					else if (p[1] == "s") prefs[k] = v;
				}
			}
		}
		static void Write()
		{
			lock (typeof(PlayerPrefs))
			{
				var lines = D.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : "s") + "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
				string dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
				Directory.CreateDirectory(dir);
				File.WriteAllLines(loadedFrom, lines);
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { D[key] = value; Write(); }
		public static void SetString(string key, string value) { D[key] = value ?? ""; Write(); }
		public static void Save() => Write();
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
	}

	public class AssetBundle : Object
	{
		public byte[] bytes;
	}

	// a real request (http/https through HttpClient, file:// from disk), started at once
	public class WWW
	{
		/// <summary>
		/// Requests give up after 10 seconds, and the failure then shows in error; Unity's WWW has
		/// no such timeout.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		byte[] data;
		string failure;
		AssetBundle bundle;
		public readonly string url;

		public WWW(string url) : this(url, null, false) { }
		public WWW(string url, WWWForm form) : this(url, form.data, true) { }
		WWW(string url, byte[] post, bool isPost)
		{
			this.url = url;
			task = Task.Run(() => Fetch(post, isPost));
		}
		void Fetch(byte[] post, bool isPost)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { data = File.ReadAllBytes(url.Substring(7)); return; }
				using var req = new HttpRequestMessage(isPost ? HttpMethod.Post : HttpMethod.Get, url);
				if (isPost)
				{
					req.Content = new ByteArrayContent(post ?? new byte[0]);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				using var resp = http.Send(req);
				using var ms = new MemoryStream();
				resp.Content.ReadAsStream().CopyTo(ms);
				data = ms.ToArray();
				if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				failure = e.Message;
			}
		}
		internal void WaitDone() { try { task.Wait(); } catch (Exception) { } }
		public bool isDone => task.IsCompleted;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone && data != null ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// Only wraps the downloaded bytes and takes its name from the URL's file name, so any
		/// successful download yields a bundle; Unity's assetBundle loads the bundle's contents.
		/// </summary>
		public AssetBundle assetBundle => bundle ?? (isDone && failure == null ? bundle = new AssetBundle { bytes = data, name = Path.GetFileNameWithoutExtension(url) } : null);
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub; Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string loadedLevelName => Engine.loadedLevelName;
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		public static void Quit() => Engine.QuitRequested = true;
		/// <summary>
		/// Only noted in the log; Unity opens the URL, as in the device's browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.Note("OpenURL: " + url);
		public static int targetFrameRate = -1;
		public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesRoot));
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// Nothing is attached; 0 is the value Unity returns when the JNI call succeeds.
		/// </summary>
		public static int AttachCurrentThread() => 0;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 in this stub; Unity reports the current screen or window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class Time
	{
		public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
		public static float deltaTime => Engine.deltaTime;
		public static float fixedDeltaTime => Engine.fixedDeltaTime;
		public static float realtimeSinceStartup => (float)Engine.realtime;
		public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Note(message?.ToString() ?? "Null");
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine's name in this stub; Unity gives an identifier unique to each device.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}
}
