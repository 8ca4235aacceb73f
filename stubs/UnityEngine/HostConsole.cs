// Stand-in for the Unity engine: the player's screen and fingers, as console commands between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class HostConsole
	{
		/// <summary>Runs the frame loop, taking one command a line from the input between frames, until quit or the input ends.</summary>
		public static void Run(TextReader input, TextWriter output, int millisecondsPerFrame = 16)
		{
			var lines = new System.Collections.Concurrent.BlockingCollection<string>();
			var reader = new System.Threading.Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null) lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true };
			reader.Start();
			int waitFrames = 0;
			while (true)
			{
				if (waitFrames == 0 && lines.TryTake(out var command))
				{
					var words = command.Trim().Split(' ', 2);
					if (words[0] == "quit") break;
					if (words[0] == "wait") { waitFrames = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 1; continue; }
					output.WriteLine(Execute(command));
					continue;
				}
				if (waitFrames == 0 && lines.IsCompleted) break;
				Engine.Frame();
				if (waitFrames > 0) waitFrames--;
				System.Threading.Thread.Sleep(millisecondsPerFrame);
			}
			Engine.Broadcast("OnApplicationQuit");
		}

		/// <summary>One command: tree, click NAME, drag NAME TONAME, type NAME TEXT (a slider: its value), call TYPE.METHOD [ARGS], pause / resume (the app to the background and back), wait N (runs N frames).</summary>
		public static string Execute(string command)
		{
			var words = command.Trim().Split(' ', 2);
			var rest = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
					case "": return "";
					case "tree": return Tree();
					case "click": return EventSystem.Click(Find(rest)) ? "clicked " + rest : "input is off (a request is in flight): not clicked";
					case "drag":
						var ends = rest.Split(' ', 2);
						GameObject from = Find(ends[0]), to = Find(ends[1]);
						EventSystem.Drag(from, to.transform.position - from.transform.position);
						return "dragged " + ends[0] + " to " + ends[1];
					case "type":
						var parts = rest.Split(' ', 2);
						var slider = Find(parts[0]).components.OfType<Slider>().FirstOrDefault();
						if (slider != null) { slider.value = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); return "slid " + parts[0]; }
						Find(parts[0]).GetComponent<InputField>().text = parts.Length > 1 ? parts[1] : "";
						return "typed into " + parts[0];
					case "call": return Call(rest);
					case "pause": Engine.Broadcast("OnApplicationPause", true); return "paused";
					case "resume": Engine.Broadcast("OnApplicationPause", false); return "resumed";
					case "wait": Engine.RunFrames(int.TryParse(rest, out var n) ? n : 1); return "waited " + rest;
					default: return "unknown command: " + words[0] + " (tree, click NAME, drag NAME TONAME, type NAME TEXT, call TYPE.METHOD, pause, resume, wait N, quit)";
				}
			}
			catch (Exception e) { return "error: " + (e is TargetInvocationException t ? t.InnerException : e).Message; }
		}

		/// <summary>The active object of that name (NAME, Parent/NAME, or NAME#k for the k-th in tree order); the last one drawn when several share it.</summary>
		public static GameObject Find(string name)
		{
			int index = 0;
			var hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
			var all = Engine.Roots().SelectMany(r => r.SelfAndDescendants(false)).Where(g => Path(g).EndsWith("/" + name) || g.name == name).ToList();
			if (all.Count == 0) throw new ArgumentException("no active object named " + name);
			return index > 0 ? all[index - 1] : all[all.Count - 1];
		}

		static string Path(GameObject g) { return g.transform.parent == null ? "/" + g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }

		static string Call(string rest)
		{
			var parts = rest.Split(' ');
			var dot = parts[0].LastIndexOf('.');
			string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
			var target = Engine.Roots().SelectMany(r => r.SelfAndDescendants(false)).SelectMany(g => g.components)
				.OfType<MonoBehaviour>().LastOrDefault(c => c.GetType().Name == typeName && c.isActiveAndEnabled);
			if (target == null) return "no active " + typeName;
			var args = parts.Skip(1).ToArray();
			var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			if (m == null) return "no public " + typeName + "." + methodName + " taking " + args.Length + " arguments";
			var values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
			var result = m.Invoke(target, values);
			if (result is System.Collections.IEnumerator e) target.StartCoroutine(e);
			return "called " + parts[0] + (result != null && !(result is System.Collections.IEnumerator) ? " = " + result : "");
		}

		/// <summary>The active hierarchy, one object a line, with its UI values.</summary>
		public static string Tree()
		{
			var sb = new StringBuilder();
			foreach (var root in Engine.Roots().Where(r => r.activeInHierarchy && (r.hideFlags & HideFlags.HideInHierarchy) == 0)) Print(root, 0, sb);
			return sb.ToString().TrimEnd();
		}

		static void Print(GameObject g, int depth, StringBuilder sb)
		{
			sb.Append(new string(' ', depth * 2)).Append(g.name);
			foreach (var c in g.components)
			{
				switch (c)
				{
					case InputField i: sb.Append(" [input \"").Append(i.text).Append("\"]"); break;
					case Text t when t.text.Length > 0: sb.Append(" [text \"").Append(t.text.Replace("\n", "\\n")).Append("\"]"); break;
					case Button b: sb.Append(b.interactable ? " [button]" : " [button, disabled]"); break;
					case Toggle o: sb.Append(o.isOn ? " [toggle on]" : " [toggle off]"); break;
					case Slider s: sb.Append(" [slider ").Append(s.value).Append("]"); break;
					case Image i when i.sprite != null && i.sprite.name.Length > 0: sb.Append(" [image ").Append(i.sprite.name).Append("]"); break;
				}
			}
			sb.AppendLine();
			foreach (Transform child in g.transform)
				if (child.gameObject.activeSelf && (child.gameObject.hideFlags & HideFlags.HideInHierarchy) == 0) Print(child.gameObject, depth + 1, sb);
		}
	}
}
