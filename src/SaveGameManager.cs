using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the buffer a game is serialised into and deserialised from, and the bundle version being
/// read; writes saves to and reads them from saveFolder.
/// </summary>
public class SaveGameManager : ResourceSingleton<SaveGameManager>
{
	public static int currentDeserialiseBundleVersion;

	public byte[] tempGameBuffer = new byte[16 * 1024 * 1024];// 16 MB
	/// <summary>
	/// How many bytes of tempGameBuffer the last save wrote.
	/// </summary>
	public int lastTempGameBufferLength;

	/// <summary>
	/// The environment variable SAVE_DIR, or a folder in the system temp folder.
	/// </summary>
	public string saveFolder = Environment.GetEnvironmentVariable("SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "ProjectRomeSaves");

	public string GetPath(string name)
	{
		return Path.Combine(saveFolder, name + ".sav");
	}

	/// <summary>
	/// Writes the running game to the named file: its bundle version, scenario and mods, then the
	/// game's bytes. An autosave reusing slot oldestAutosaveId trims the command history.
	/// </summary>
	public SaveGame Save(string name, bool isAutosave = false, int oldestAutosaveId = -1)
	{
		Game game = Game.instance;
		lastTempGameBufferLength = game.GetSerialisation(tempGameBuffer);
		SaveGame saveGame = new SaveGame() { bundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion, scenarioData = game.scenarioData, activeModInstances = game.activeModIds.ConvertAll(_id => new ModInstance() { id = _id }) };
		byte[] data = new byte[lastTempGameBufferLength + 64 * 1024];
		int offset = EncodeSave(saveGame, data, 0);
		Directory.CreateDirectory(saveFolder);
		using (FileStream stream = File.Create(GetPath(name)))
		{
			stream.Write(data, 0, offset);
		}
		Debug.Log("Saved " + GetPath(name) + " - tick:" + game.gameTick + ", bytes:" + offset);
		game.OnGameSaved(saveGame, isAutosave, oldestAutosaveId);
		return saveGame;
	}

	/// <summary>
	/// Reads the named save into tempGameBuffer and returns its header.
	/// </summary>
	public SaveGame Load(string name)
	{
		string path = GetPath(name);
		SaveGame saveGame = DecodeSave(File.ReadAllBytes(path), 0);
		Debug.Log("Loaded " + path + " - bundleVersion:" + saveGame.bundleVersion + ", bytes:" + lastTempGameBufferLength);
		return saveGame;
	}

	/// <summary>
	/// A save as files and the multiplayer setup carry it: its bundle version, scenario and mods, then
	/// the game's bytes from tempGameBuffer.
	/// </summary>
	public int EncodeSave(SaveGame saveGame, byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(saveGame.bundleVersion, buffer, offset);
		offset = DataEncoder.Encode(saveGame.scenarioData.scenarioId, buffer, offset);
		offset = DataEncoder.Encode(saveGame.scenarioData.difficulty, buffer, offset);
		offset = DataEncoder.EncodeList(saveGame.activeModInstances, buffer, offset);
		return DataEncoder.Encode(tempGameBuffer, buffer, offset, lastTempGameBufferLength);
	}

	/// <summary>
	/// Reads what EncodeSave wrote: returns the header and puts the game's bytes in tempGameBuffer.
	/// </summary>
	public SaveGame DecodeSave(byte[] data, int offset)
	{
		SaveGame saveGame = new SaveGame() { scenarioData = new ScenarioData() };
		offset = DataEncoder.Decode(out saveGame.bundleVersion, data, offset);
		offset = DataEncoder.Decode(out saveGame.scenarioData.scenarioId, data, offset);
		offset = DataEncoder.Decode(out saveGame.scenarioData.difficulty, data, offset);
		offset = DataEncoder.DecodeList(out saveGame.activeModInstances, data, offset);
		offset = DataEncoder.Decode(out lastTempGameBufferLength, data, offset);
		Buffer.BlockCopy(data, offset, tempGameBuffer, 0, lastTempGameBufferLength);
		return saveGame;
	}

	/// <summary>
	/// Loads the named save as a new game that carries on from where it was saved.
	/// </summary>
	public void LoadGame(string name)
	{
		SaveGame saveGame = Load(name);
		CoreManager.instance.StartCoroutine(CoreManager.instance.NewGame().LoadSaveGameCo(saveGame, false, null));
	}

	/// <summary>
	/// Replays the named save from its start: a new game plays its recorded commands back.
	/// </summary>
	public void ReplayGame(string name)
	{
		SaveGame saveGame = Load(name);
		CoreManager.instance.StartCoroutine(CoreManager.instance.NewGame().ReplaySaveGameCo(saveGame));
	}
}
