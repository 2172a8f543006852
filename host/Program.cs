using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: creates the scene objects, runs frames (Start once, then Update on every live
/// MonoBehaviour, coroutines, Steam callbacks) and reads a script of player actions and menu calls,
/// one command a line (see README.md).
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds each frame advances Time.time by (30 frames a second).
	/// </summary>
	public const float frameStep = 1f / 30f;

	const string scrollAxis = "Mouse ScrollWheel";

	static readonly HashSet<MonoBehaviour> startedBehaviours = new HashSet<MonoBehaviour>();
	static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

	/// <summary>
	/// Keys pressed by `key`, `rotate` or `cancel`; released after the next frame.
	/// </summary>
	static readonly List<KeyCode> keysToRelease = new List<KeyCode>();

	static bool isSceneCreated;

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		TextReader reader;
		try
		{
			reader = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("Cannot read the script: " + e.Message);
			return 1;
		}

		using (reader)
		{
			RunScript(reader);
		}
		return 0;
	}

	/// <summary>
	/// Creates the scene's objects once: CoreManager (which makes Game.instance) and InputManager.
	/// ResourceSingleton managers are created on their first use.
	/// </summary>
	public static void CreateScene()
	{
		if (isSceneCreated)
		{
			return;
		}
		isSceneCreated = true;
		new GameObject("CoreManager").AddComponent<CoreManager>();
		new GameObject("InputManager").AddComponent<InputManager>();
	}

	public static void RunScript(TextReader reader)
	{
		CreateScene();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			RunCommand(line);
		}
	}

	/// <summary>
	/// Runs one script line. Blank lines and lines starting with # are skipped; so is the rest of
	/// a line after a # that stands alone (followed by a space or the end), so #UID arguments stay.
	/// </summary>
	public static void RunCommand(string line)
	{
		CreateScene();
		List<string> words = SplitWords(StripComment(line));
		if (words.Count == 0)
		{
			return;
		}

		Console.Out.WriteLine("> " + string.Join(" ", words));
		string command = words[0].ToLowerInvariant();
		try
		{
			switch (command)
			{
				case "frames":
					RunFrames(int.Parse(Word(words, 1), CultureInfo.InvariantCulture));
					break;
				case "mouse":
					Input.mousePosition = new Vector3(ParseFloat(Word(words, 1)), ParseFloat(Word(words, 2)), 0f);
					break;
				case "down":
					Input.SetMouseButton(0, true);
					break;
				case "up":
					Input.SetMouseButton(0, false);
					break;
				case "scroll":
					Input.SetAxis(scrollAxis, ParseFloat(Word(words, 1)));
					break;
				case "rotate":
					PressKey(KeyCode.R);
					break;
				case "cancel":
					PressKey(KeyCode.Escape);
					break;
				case "key":
					PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Word(words, 1), true));
					break;
				case "call":
					Call(Word(words, 1), Word(words, 2), words.Skip(3).ToList());
					break;
				case "print":
					PrintSummary();
					break;
				default:
					Debug.LogError("Unknown command: " + words[0]);
					break;
			}
		}
		catch (Exception e)
		{
			Debug.LogError(words[0] + " failed: " + e.GetType().Name + ": " + e.Message);
		}
	}

	#region Frames

	public static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			RunFrame();
		}
	}

	/// <summary>
	/// One frame: the clock advances; each enabled behaviour on an active object gets Start (the
	/// first time) and Update; coroutines step; Steam delivers its callbacks; then the one-frame
	/// input flags clear and keys pressed for one frame are released.
	/// </summary>
	public static void RunFrame()
	{
		Time.frameCount++;
		Time.deltaTime = frameStep;
		Time.time = Time.frameCount * frameStep;

		MonoBehaviour[] behaviours = MonoBehaviour.liveBehaviours.ToArray();
		foreach (MonoBehaviour behaviour in behaviours)
		{
			if (!behaviour.enabled || (behaviour.gameObject != null && !behaviour.gameObject.activeSelf))
			{
				continue;
			}
			if (startedBehaviours.Add(behaviour))
			{
				SendMessage(behaviour, "Start");
			}
			SendMessage(behaviour, "Update");
		}

		CoroutineRunner.Step();

		try
		{
			Steamworks.SteamAPI.RunCallbacks();
		}
		catch (Exception e)
		{
			Debug.LogError("SteamAPI.RunCallbacks: " + e.GetType().Name + ": " + e.Message);
		}

		Input.EndFrame();
		foreach (KeyCode key in keysToRelease)
		{
			Input.SetKey(key, false);
		}
		keysToRelease.Clear();
	}

	/// <summary>
	/// Calls the behaviour's parameterless method of that name, if it has one; an exception is
	/// logged and the frame goes on, as in Unity.
	/// </summary>
	static void SendMessage(MonoBehaviour behaviour, string messageName)
	{
		Type type = behaviour.GetType();
		if (!messageCache.TryGetValue((type, messageName), out MethodInfo method))
		{
			method = GameObject.FindMessage(type, messageName);
			messageCache[(type, messageName)] = method;
		}
		if (method == null)
		{
			return;
		}
		try
		{
			object result = method.Invoke(behaviour, null);
			if (result is IEnumerator routine)
			{
				behaviour.StartCoroutine(routine);
			}
		}
		catch (TargetInvocationException e)
		{
			Exception inner = e.InnerException ?? e;
			Debug.LogError(type.Name + "." + messageName + ": " + inner.GetType().Name + ": " + inner.Message);
		}
	}

	static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true);
		keysToRelease.Add(key);
	}

	#endregion

	#region Calls

	/// <summary>
	/// Calls a method on a target the way a menu or window would. The method is found by name and
	/// argument count (optional parameters may be left out); each argument is JSON (a bare word is
	/// a string, so enum names work) or @X,Y (the land layer there), Pn (player n) or #UID (an
	/// entity). A returned IEnumerator runs as a coroutine on CoreManager; any other return value
	/// is printed.
	/// </summary>
	public static void Call(string targetName, string methodName, List<string> args)
	{
		object target = ResolveTarget(targetName, out Type targetType);

		List<MethodInfo> candidates = FindMethods(targetType, methodName, args.Count);
		// What the active input state offers (e.g. ChangeStructure, SetEntities) is reached through InputManager.
		if (candidates.Count == 0 && target is InputManager inputManager && inputManager.currentState != null)
		{
			target = inputManager.currentState;
			targetType = target.GetType();
			candidates = FindMethods(targetType, methodName, args.Count);
		}
		if (candidates.Count == 0)
		{
			throw new MissingMethodException(targetType.Name + " has no method " + methodName + " taking " + args.Count + " argument(s)");
		}

		Exception conversionError = null;
		foreach (MethodInfo method in candidates)
		{
			object[] values;
			try
			{
				values = ConvertArguments(method.GetParameters(), args);
			}
			catch (Exception e)
			{
				conversionError = e;
				continue;
			}

			object result;
			try
			{
				result = method.Invoke(method.IsStatic ? null : target, values);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				Debug.LogError("call " + targetName + "." + methodName + " failed: " + inner.GetType().Name + ": " + inner.Message);
				return;
			}

			if (result is IEnumerator routine)
			{
				Debug.Log("call " + targetName + "." + methodName + ": coroutine started");
				CoreManager.instance.StartCoroutine(routine);
			}
			else if (method.ReturnType != typeof(void))
			{
				Debug.Log("call " + targetName + "." + methodName + " returned: " + FormatValue(result));
			}
			ParameterInfo[] parameters = method.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].ParameterType.IsByRef)
				{
					Debug.Log("  " + parameters[i].Name + ": " + FormatFields(values[i]));
				}
			}
			return;
		}
		throw new ArgumentException("cannot convert the arguments of " + methodName + ": " + conversionError.Message);
	}

	static object ResolveTarget(string targetName, out Type targetType)
	{
		switch (targetName)
		{
			case "Game":
				targetType = typeof(Game);
				return Game.instance ?? throw new InvalidOperationException("there is no Game.instance");
			case "CoreManager":
				targetType = typeof(CoreManager);
				return CoreManager.instance ?? throw new InvalidOperationException("there is no CoreManager.instance");
			case "InputManager":
				targetType = typeof(InputManager);
				return InputManager.instance ?? throw new InvalidOperationException("there is no InputManager.instance");
			case "GameNetworkManager":
				targetType = typeof(MiroRix.Network.GameNetworkManager);
				return MiroRix.Network.GameNetworkManager.instance;
		}

		targetType = typeof(Game).Assembly.GetTypes().FirstOrDefault(t => t.Name == targetName && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
		if (targetType == null)
		{
			throw new ArgumentException("unknown target " + targetName + " (Game, CoreManager, InputManager or a ResourceSingleton class)");
		}
		PropertyInfo instanceProperty = typeof(ResourceSingleton<>).MakeGenericType(targetType).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
		return instanceProperty.GetValue(null);
	}

	static List<MethodInfo> FindMethods(Type type, string methodName, int count)
	{
		return type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == methodName && !m.IsGenericMethodDefinition && AcceptsCount(m, count))
			.ToList();
	}

	static bool AcceptsCount(MethodInfo method, int count)
	{
		ParameterInfo[] parameters = method.GetParameters();
		int required = parameters.Count(p => !p.IsOptional);
		return count >= required && count <= parameters.Length;
	}

	static object[] ConvertArguments(ParameterInfo[] parameters, List<string> args)
	{
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			Type type = parameters[i].ParameterType;
			if (type.IsByRef)
			{
				type = type.GetElementType();
			}
			values[i] = i < args.Count ? ConvertArgument(args[i], type) : parameters[i].DefaultValue;
		}
		return values;
	}

	static object ConvertArgument(string arg, Type type)
	{
		if (TryResolveReference(arg, out object reference) && (reference == null ? !type.IsValueType : type.IsInstanceOfType(reference)))
		{
			return reference;
		}

		JToken token;
		try
		{
			token = JToken.Parse(arg);
		}
		catch (JsonReaderException)
		{
			token = new JValue(arg);
		}
		// A list argument may hold references, e.g. ["@3,4","@4,4"] for the layers of a road.
		if (token is JArray array && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			foreach (JToken element in array)
			{
				list.Add(ConvertArgument(element.Type == JTokenType.String ? (string)element : element.ToString(), type.GetGenericArguments()[0]));
			}
			return list;
		}
		return token.ToObject(type);
	}

	/// <summary>
	/// @X,Y is the land layer at (X, Y); Pn is player n; #UID is the entity with that uid.
	/// </summary>
	static bool TryResolveReference(string arg, out object reference)
	{
		reference = null;
		Game game = Game.instance;
		if (arg.Length < 2 || game == null)
		{
			return false;
		}

		if (arg[0] == '@')
		{
			string[] parts = arg.Substring(1).Split(',');
			if (parts.Length == 2 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int x) && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int y))
			{
				if (game.floorData == null)
				{
					throw new InvalidOperationException("there is no floor for " + arg);
				}
				reference = game.floorData.GetLandLayer(new FloorIntVector2(x, y));
				return true;
			}
		}
		else if (arg[0] == 'P' && int.TryParse(arg.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out int playerIndex))
		{
			reference = game.playerManager.players[playerIndex];
			return true;
		}
		else if (arg[0] == '#' && int.TryParse(arg.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out int uid))
		{
			if (!game.entityDict.TryGetValue(uid, out Entity entity))
			{
				throw new KeyNotFoundException("no entity with uid " + uid);
			}
			reference = entity;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The simple public fields of a ref or out argument, e.g. a ValidityResult's type and coord; a
	/// list's items.
	/// </summary>
	static string FormatFields(object value)
	{
		if (value == null || value.GetType().IsPrimitive || value is string || value.GetType().IsEnum || value is IEnumerable)
		{
			return FormatValue(value);
		}
		return string.Join(", ", value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
			.Where(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType == typeof(FloorIntVector2))
			.Select(f => f.Name + "=" + FormatValue(f.GetValue(value))));
	}

	static string FormatValue(object value)
	{
		if (value == null)
		{
			return "null";
		}
		if (value is string text)
		{
			return text;
		}
		if (value is IEnumerable items)
		{
			List<string> parts = new List<string>();
			foreach (object item in items)
			{
				parts.Add(FormatValue(item));
			}
			return "[" + string.Join(", ", parts) + "]";
		}
		// An entity without a ToString of its own prints its kind and uid, as those with one do.
		if (value is Entity entity && entity.ToString() == entity.GetType().ToString())
		{
			return entity.GetType().Name + "[" + entity.uid + "]";
		}
		if (value is EntityDeployResult deployResult)
		{
			return deployResult.isSuccess ? "success" : "error: " + deployResult.error;
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	#endregion

	#region Summary

	/// <summary>
	/// Prints the tick and mode, each player's buildings, units and items, and the number of
	/// entities of each type; "no game" before a game has a floor.
	/// </summary>
	public static void PrintSummary()
	{
		Game game = Game.instance;
		if (game == null || game.floorData == null || game.playerManager == null)
		{
			Debug.Log("no game");
			return;
		}

		StringBuilder summary = new StringBuilder();
		summary.Append("tick ").Append(game.gameTick).Append(", mode ").Append(game.mode).AppendLine();
		List<Player> players = game.playerManager.players;
		for (int i = 0; i < players.Count; i++)
		{
			Player player = players[i];
			summary.Append("P").Append(i).Append(" (gameId ").Append(player.gameId).Append(")").AppendLine();
			summary.Append("  buildings: ").AppendLine(string.Join(", ", player.buildings.Select(b => b.GetName() + " #" + b.uid)));
			summary.Append("  units: ").AppendLine(CountByName(player.units));
			summary.Append("  items: ").AppendLine(CountByName(player.items));
			int[] fogCounts = new int[3];
			int ownedCount = 0;
			foreach (FloorTile tile in game.floorData.tiles)
			{
				fogCounts[(int)tile.GetFogOfWar(player)]++;
				ownedCount += tile.owner == player ? 1 : 0;
			}
			summary.Append("  territory: ").Append(ownedCount).Append(" tiles, headquarters on own land: ").Append(player.headquarters != null && player.headquarters.occupierData.mainBaseLayer.parentTile.owner == player).AppendLine();
			summary.Append("  buildable: ").AppendLine(string.Join(", ", player.buildingAvailabilityHash.OrderBy(b => b)));
			summary.Append("  techs: ").AppendLine(string.Join(", ", player.researchedTechCountDict.OrderBy(kv => kv.Key).Select(kv => kv.Key + " x" + kv.Value)));
			summary.Append("  fog: visible ").Append(fogCounts[(int)FloorTile.FogOfWar.VISIBLE]).Append(", explored ").Append(fogCounts[(int)FloorTile.FogOfWar.INVISIBLE]).Append(", unexplored ").Append(fogCounts[(int)FloorTile.FogOfWar.NONE]).AppendLine();
		}
		if (game.codex != null)
		{
			summary.Append("codex: ").Append(string.Join(", ", game.codex.infoDict.OrderBy(kv => kv.Key.ToString(), StringComparer.Ordinal).Select(kv => kv.Key + " " + kv.Value.Count))).Append(", TECH ").Append(game.codex.techInfos.Count).AppendLine();
		}
		summary.Append("entities: ").Append(string.Join(", ", game.entityDict.Values
			.GroupBy(e => e.type.ToString())
			.OrderBy(g => g.Key, StringComparer.Ordinal)
			.Select(g => g.Key + " " + g.Count())));
		Debug.Log(summary.ToString());
	}

	static string CountByName(IEnumerable<Entity> entities)
	{
		return string.Join(", ", entities
			.GroupBy(e => e.GetName())
			.OrderBy(g => g.Key, StringComparer.Ordinal)
			.Select(g => g.Key + " " + g.Count()));
	}

	#endregion

	#region Script text

	static string StripComment(string line)
	{
		string trimmed = line.Trim();
		if (trimmed.StartsWith("#"))
		{
			return "";
		}
		for (int i = 0; i < trimmed.Length; i++)
		{
			if (trimmed[i] == '#' && i > 0 && char.IsWhiteSpace(trimmed[i - 1]) && (i + 1 == trimmed.Length || char.IsWhiteSpace(trimmed[i + 1])))
			{
				return trimmed.Substring(0, i).TrimEnd();
			}
		}
		return trimmed;
	}

	/// <summary>
	/// Splits on spaces outside JSON strings, objects and arrays, so a JSON argument may hold spaces.
	/// </summary>
	static List<string> SplitWords(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		int depth = 0;
		bool isInString = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (isInString)
			{
				word.Append(c);
				if (c == '\\' && i + 1 < line.Length)
				{
					word.Append(line[++i]);
				}
				else if (c == '"')
				{
					isInString = false;
				}
				continue;
			}
			if (char.IsWhiteSpace(c) && depth == 0)
			{
				if (word.Length > 0)
				{
					words.Add(word.ToString());
					word.Clear();
				}
				continue;
			}
			if (c == '"')
			{
				isInString = true;
			}
			else if (c == '{' || c == '[')
			{
				depth++;
			}
			else if ((c == '}' || c == ']') && depth > 0)
			{
				depth--;
			}
			word.Append(c);
		}
		if (word.Length > 0)
		{
			words.Add(word.ToString());
		}
		return words;
	}

	static string Word(List<string> words, int index)
	{
		if (index >= words.Count)
		{
			throw new ArgumentException("missing argument " + index);
		}
		return words[index];
	}

	static float ParseFloat(string text)
	{
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	#endregion
}
