// Stand-in for the Unity engine (part 5: time, log, preferences, application, input, yields, WWW, scenes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Engine.Time; } }
		public static float deltaTime { get { return Engine.DeltaTime; } }
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();
		public static void Log(object message) { Write(Format(message)); }
		public static void LogError(object message) { Write("ERROR: " + Format(message)); }
		static string Format(object message)
		{
			if (message is Exception e)
			{
				// Where: the first frame outside the framework, as Unity's console shows the script line.
				string where = "";
				foreach (var frame in new System.Diagnostics.StackTrace(e, false).GetFrames())
				{
					var m = frame.GetMethod();
					string ns = m?.DeclaringType?.Namespace ?? "";
					if (m == null || where.Length > 0 && (ns.StartsWith("System") || ns.StartsWith("Microsoft"))) continue;
					where = " (at " + m.DeclaringType?.Name + "." + m.Name + ")";
					if (!ns.StartsWith("System") && !ns.StartsWith("Microsoft")) break;
				}
				return e.GetType().Name + ": " + e.Message + where;
			}
			return message == null ? "Null" : message.ToString();
		}
		internal static void Write(string line)
		{
			lock (s_Lock) (Engine.LogOut ?? Console.Out).WriteLine(line);
		}
	}

	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static JObject s_Data;
		static string s_Path;

		/// <summary>
		/// Unlike Unity, which keeps preferences in platform storage, this stub uses a JSON file
		/// named by POKER_PREFS or placed beside the binary. Each Set or Delete rewrites the file
		/// at once, not on Save or quit, and an unreadable file starts empty.
		/// </summary>
		static JObject Data
		{
			get
			{
				if (s_Data != null) return s_Data;
				s_Path = Environment.GetEnvironmentVariable("POKER_PREFS");
				if (string.IsNullOrEmpty(s_Path)) s_Path = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
				try { s_Data = File.Exists(s_Path) ? JObject.Parse(File.ReadAllText(s_Path)) : new JObject(); }
				catch (Exception) { s_Data = new JObject(); }
				return s_Data;
			}
		}
		static void Save()
		{
			try { File.WriteAllText(s_Path, s_Data.ToString(Formatting.Indented)); }
			catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
		}
		public static bool HasKey(string key) { lock (s_Lock) return Data[key] != null; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock) { JToken t = Data[key]; return t != null && t.Type == JTokenType.Integer ? (int)t : defaultValue; }
		}
		public static void SetInt(string key, int value) { lock (s_Lock) { Data[key] = value; Save(); } }
		public static string GetString(string key)
		{
			lock (s_Lock) { JToken t = Data[key]; return t != null && t.Type == JTokenType.String ? (string)t : ""; }
		}
		public static void SetString(string key, string value) { lock (s_Lock) { Data[key] = value ?? ""; Save(); } }
		public static void DeleteKey(string key) { lock (s_Lock) { Data.Remove(key); Save(); } }
		public static void DeleteAll() { lock (s_Lock) { Data.RemoveAll(); Save(); } }
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the machine; Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Only logs the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static int targetFrameRate { get; set; } = -1;
	}
	public static class QualitySettings { public static int vSyncCount { get; set; } }
	public static class Handheld { public static void Vibrate() { Debug.Log("Vibrate"); } }
	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size in this stub; Unity reports the real screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum TouchPhase { Began, Ended = 3 }
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}
	public enum KeyCode { RightArrow = 275, LeftArrow = 276 }
	public static class Input
	{
		// A console click is a tap: its touch begins in the frame before the button fires.
		internal static long s_TouchFrame = -1;
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { new Touch { phase = TouchPhase.Began } }; } }
		public static int touchCount { get { return Engine.FrameCount == s_TouchFrame ? 1 : 0; } }
		/// <summary>
		/// In this stub the mouse is always at zero and no key is ever down, unlike Unity, which
		/// reads the device.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}
	public static class Physics
	{
		/// <summary>
		/// Raycasts never hit anything here, unlike Unity's physics.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
	}
	public struct LayerMask
	{
		public static int GetMask(params string[] layerNames) { return 0; }
	}

	public enum TextAnchor { MiddleCenter = 4 }
	public sealed class GUIStyleState { public Color textColor { get; set; } }
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
	public static class GUI { public static void Label(Rect position, string text, GUIStyle style) { } }

	// ---------- yields ----------
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done = true;
		public bool isDone { get { return m_Done; } }
	}
	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	// ---------- HTTP ----------
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(60) };
		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;

		public WWW(string url) : this(url, new HttpRequestMessage(HttpMethod.Get, url)) { }
		public WWW(string url, WWWForm form) : this(url, new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.m_Fields) }) { }
		WWW(string url, HttpRequestMessage request)
		{
			m_Url = url;
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage resp = await s_Http.SendAsync(request, m_Cancel.Token))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync();
						var headers = new Dictionary<string, string>();
						headers["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
						foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
						if (resp.Headers.Location != null) headers["LOCATION"] = resp.Headers.Location.ToString();
						m_Bytes = body;
						m_Headers = headers;
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { m_Error = e is OperationCanceledException && !m_Cancel.IsCancellationRequested ? "Request timeout" : e.Message; }
				finally { request.Dispose(); m_Done = true; }
			});
		}

		public override bool keepWaiting { get { return !m_Done; } }
		public string url { get { return m_Url; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text { get { return m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// A blank 128 by 128 texture named by the URL, whatever the body; Unity decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture
		{
			get { return m_Texture ?? (m_Texture = new Texture2D(128, 128, TextureFormat.RGB24, false) { name = m_Url }); }
		}
		public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(-1, sceneName); }
		public static void LoadScene(int sceneBuildIndex) { EngineHost.LoadScene(sceneBuildIndex, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.LoadScene(-1, sceneName); }
	}
}
