// Stand-in for the Unity engine (part 10: EngineHost, the part of Unity the Player and the tests drive: scenes, frames, console).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();

		public static bool QuitRequested { get; set; }

		public static void RegisterScene(int index, string name, Action build)
		{
			s_Scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static AsyncOperation LoadScene(int index, string name)
		{
			var op = new AsyncOperation { m_Done = false };
			Action build = null;
			foreach (var s in s_Scenes)
				if (name != null ? s.Value.Key == name : s.Key == index) build = s.Value.Value;
			if (build == null) { Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings"); return op; }
			Engine.LoadScene(() => { build(); op.m_Done = true; });
			return op;
		}

		public static void LoadSceneDescriptor(string resourcesPath)
		{
			GameObject template = Descriptors.Load(resourcesPath);
			if (template == null) return;
			var map = new Dictionary<Object, Object>();
			GameObject holder = Serializer.CloneTree(template, null, map);
			var roots = new List<GameObject>();
			foreach (Transform t in new List<Transform>(holder.m_Transform.m_Children))
			{
				t.m_Parent = null;
				roots.Add(t.m_GameObject);
			}
			holder.m_Transform.m_Children.Clear();
			holder.m_Destroyed = true;
			foreach (Component c in holder.m_Components) c.m_Destroyed = true;
			Serializer.Finish(roots);
		}

		public static void Post(Action a) { if (a != null) Engine.Posted.Enqueue(a); }

		public static void Frame() { Engine.RunFrame(); }

		public static void Reset()
		{
			Engine.Reset();
			QuitRequested = false;
		}

		// ---------- console ----------
		public static string Execute(string commandLine)
		{
			string line = (commandLine ?? "").Trim();
			if (line.Length == 0) return "";
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			try
			{
				switch (cmd)
				{
					case "screen": return Screen();
					case "quit": QuitRequested = true; Engine.Quit(); return "";
					case "wait":
						{
							double seconds;
							if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "error: wait SECONDS";
							Run(seconds);
							return "";
						}
					case "click":
						{
							string err;
							GameObject go = Find(rest, out err, typeof(Button), typeof(Toggle));
							if (go == null) return err;
							Button b = go.GetComponent<Button>();
							Toggle tg = go.GetComponent<Toggle>();
							if ((b == null || !b.interactable) && (tg == null || !tg.interactable)) return "error: " + rest + " is not interactable";
							Input.s_TouchFrame = Engine.FrameCount + 1;
							Engine.RunFrame();
							if (tg != null && tg.interactable) tg.isOn = !tg.isOn;
							if (b != null && b.interactable) b.onClick.Invoke();
							return "";
						}
					case "toggle":
						{
							string err;
							GameObject go = Find(rest, out err, typeof(Toggle));
							if (go == null) return err;
							Toggle tg = go.GetComponent<Toggle>();
							if (!tg.interactable) return "error: " + go.name + " is not interactable";
							tg.isOn = !tg.isOn;
							return "";
						}
					case "type":
						{
							string err;
							GameObject go = FindPrefix(rest, out err, out string text, typeof(InputField));
							if (go == null) return err;
							InputField f = go.GetComponent<InputField>();
							if (!f.interactable) return "error: " + go.name + " is not interactable";
							f.text = text;
							f.onEndEdit.Invoke(f.text);
							return "";
						}
					case "slide":
						{
							int last = rest.LastIndexOf(' ');
							float v;
							if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return "error: slide NAME VALUE";
							string err;
							GameObject go = Find(rest.Substring(0, last).Trim(), out err, typeof(Slider));
							if (go == null) return err;
							go.GetComponent<Slider>().value = v;
							return "";
						}
					default: return "error: unknown command " + cmd;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return "";
			}
		}

		static void Run(double seconds)
		{
			var sw = Stopwatch.StartNew();
			do
			{
				long start = sw.ElapsedMilliseconds;
				Engine.RunFrame();
				if (QuitRequested) return;
				long spent = sw.ElapsedMilliseconds - start;
				if (spent < 16) Thread.Sleep((int)(16 - spent));
			} while (sw.Elapsed.TotalSeconds < seconds);
		}

		static string PathOf(GameObject go)
		{
			var sb = new StringBuilder(go.name);
			for (Transform t = go.m_Transform.m_Parent; t != null; t = t.m_Parent) sb.Insert(0, t.m_GameObject.name + "/");
			return sb.ToString();
		}

		static List<GameObject> Matches(string name)
		{
			var found = new List<GameObject>();
			if (string.IsNullOrEmpty(name)) return found;
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/")) { string p = PathOf(go); if (p == name || p.EndsWith("/" + name)) found.Add(go); }
				else if (go.name == name) found.Add(go);
			}
			return found;
		}

		// The most recently created match, preferring objects that carry one of the wanted components.
		// A name that no object has may be a text that an object shows.
		static GameObject Find(string name, out string error, params Type[] wanted)
		{
			GameObject best = null, any = null;
			foreach (GameObject go in Matches(name))
			{
				if (any == null || go.m_Serial > any.m_Serial) any = go;
				bool has = false;
				foreach (Type t in wanted) if (go.GetComponent(t) != null) has = true;
				if (has && (best == null || go.m_Serial > best.m_Serial)) best = go;
			}
			if (any == null)
			{
				// No object of that name: the one whose Text shows it, clicked through its nearest
				// ancestor with the component (rows cloned from one template share a name).
				foreach (GameObject go in Engine.Objects)
				{
					Text shown = go.activeInHierarchy ? go.GetComponent<Text>() : null;
					if (shown == null || shown.text != name) continue;
					for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
					{
						if (!Array.Exists(wanted, w => t.m_GameObject.GetComponent(w) != null)) continue;
						if (best == null || t.m_GameObject.m_Serial > best.m_Serial) best = t.m_GameObject;
						break;
					}
				}
			}
			error = null;
			if (best != null) return best;
			error = any == null ? "error: no active object " + name : "error: " + name + " has no " + string.Join(" or ", Array.ConvertAll(wanted, t => t.Name));
			return null;
		}

		// "NAME TEXT" where NAME has no spaces, or the longest leading words that name an object.
		static GameObject FindPrefix(string rest, out string error, out string text, params Type[] wanted)
		{
			string[] words = rest.Split(' ');
			for (int n = words.Length; n >= 1; n--)
			{
				string name = string.Join(" ", words, 0, n);
				if (Matches(name).Count == 0) continue;
				text = string.Join(" ", words, n, words.Length - n);
				return Find(name, out error, wanted);
			}
			text = "";
			error = "error: no active object " + words[0];
			return null;
		}

		static string Screen()
		{
			var sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots()) Print(root, 0, sb);
			return sb.ToString().TrimEnd('\n', '\r');
		}
		static void Print(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (Component c in go.m_Components)
			{
				if (c.m_Destroyed) continue;
				if (c is Text t) sb.Append(" \"").Append(OneLine(t.text)).Append('"');
				else if (c is InputField f) sb.Append(" [input \"").Append(OneLine(f.text)).Append("\"]");
				else if (c is Toggle tg) sb.Append(tg.isOn ? " [on]" : " [off]");
				else if (c is Slider s) sb.Append(" [slider ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append(']');
				else if (c is Button b) sb.Append(b.interactable ? " [button]" : " [button] (disabled)");
				else if (Shown(c) != null) sb.Append(" <").Append(Shown(c).name).Append('>');
			}
			sb.Append('\n');
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Print(child.m_GameObject, depth + 1, sb);
		}
		// The sprite an Image or SpriteRenderer shows, when it has a name (cards, felts); blank
		// placeholders are named after their field.
		static Sprite Shown(Component c)
		{
			Sprite sp = c is Image i ? i.sprite : c is SpriteRenderer r ? r.sprite : null;
			return sp != null && !string.IsNullOrEmpty(sp.name) && sp.name != "sprite" ? sp : null;
		}
		static string OneLine(string s) { return (s ?? "").Replace("\r", "").Replace("\n", "\\n"); }

		public static void RunConsole(TextReader input, TextWriter output)
		{
			var commands = new ConcurrentQueue<string>();
			bool ended = false;
			var reader = new Thread(() =>
			{
				try
				{
					string l;
					while ((l = input.ReadLine()) != null) commands.Enqueue(l);
				}
				catch (Exception) { }
				Volatile.Write(ref ended, true);
			}) { IsBackground = true, Name = "console input" };
			TextWriter previous = Engine.LogOut;
			Engine.LogOut = output;
			reader.Start();
			try
			{
				var sw = Stopwatch.StartNew();
				while (!QuitRequested)
				{
					long start = sw.ElapsedMilliseconds;
					bool inputDone = Volatile.Read(ref ended);
					Engine.RunFrame();
					string cmd;
					while (!QuitRequested && commands.TryDequeue(out cmd))
					{
						string result = Execute(cmd);
						if (!string.IsNullOrEmpty(result)) Debug.Write(result);
						output.Flush();
					}
					if (inputDone && commands.IsEmpty) break;
					output.Flush();
					long spent = sw.ElapsedMilliseconds - start;
					if (spent < 16) Thread.Sleep((int)(16 - spent));
				}
			}
			finally
			{
				output.Flush();
				Engine.LogOut = previous;
			}
		}
	}
}
