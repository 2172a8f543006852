using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start object: creates Game.instance, keeps the game speed, and advances the game
/// tick from its Update.
/// </summary>
public class CoreManager : MonoBehaviour
{
	public static CoreManager instance;

	/// <summary>
	/// Game ticks per second of play at speed 1.
	/// </summary>
	public static float ticksPerSecond = 10;

	/// <summary>
	/// The frame rate the host runs at; Update spreads the ticks of a second over this many frames.
	/// </summary>
	const int framesPerSecond = 30;

	/// <summary>
	/// Tick multiplier per speed index; index 0 is paused.
	/// </summary>
	static readonly int[] gameSpeeds = new int[] { 0, 1, 2, 3 };

	/// <summary>
	/// The bundle version of the data being read; set before a save is deserialised.
	/// </summary>
	public int currentDeserialiseBundleVersion;
	/// <summary>
	/// The vsync count to restore after a networked game (which turns vsync off); -1 when unchanged.
	/// </summary>
	public int prevVSyncCount = -1;
	public int defaultFogOfWar = 16;
	public int defaultMinFixedPathLength = 2;
	public int defaultMaxFixedPathLength = 8;

	int gameSpeedIndex = 1;

	/// <summary>
	/// Tick credit carried between frames, in ticks × framesPerSecond, so the tick rate is exact
	/// with integer maths.
	/// </summary>
	int tickCredit;
	Game creditGame;

	void Awake()
	{
		instance = this;
		Game.instance = new Game();
	}

	/// <summary>
	/// Once a game runs (GAME mode with terrain and players), each frame adds speed ×
	/// ticksPerSecond to the credit and runs one CustomUpdate per framesPerSecond of credit. At 10
	/// ticks per second and 30 frames per second, speed 1 ticks every third frame and speed 3 ticks
	/// every frame.
	/// </summary>
	void Update()
	{
		Game game = Game.instance;
		if (game == null || game.mode != Game.Mode.GAME || game.floorData == null || game.playerManager.playerCount == 0)
		{
			return;
		}

		int gameSpeed = GetGameSpeed();
		if (gameSpeed == 0)
		{
			return;
		}

		// A new game starts with no credit left from the last one.
		if(game != creditGame)
		{
			creditGame = game;
			tickCredit = 0;
		}
		tickCredit += gameSpeed * (int)ticksPerSecond;
		while (tickCredit >= framesPerSecond)
		{
			tickCredit -= framesPerSecond;
			game.CustomUpdate(gameSpeed);
		}
	}

	/// <summary>
	/// Sets the speed by index (0 pauses). isUserChange is true when the player chose it; the change
	/// is logged either way.
	/// </summary>
	public void SetGameSpeed(int speedIndex, bool isUserChange)
	{
		gameSpeedIndex = speedIndex;
		if (gameSpeedIndex == 0)
		{
			tickCredit = 0;
		}

		Debug.LogFormat("SetGameSpeed - index: {0}, speed: {1}, isUserChange: {2}", gameSpeedIndex, gameSpeeds[gameSpeedIndex], isUserChange);
	}

	/// <summary>
	/// The tick multiplier of the current speed; 0 while paused.
	/// </summary>
	public int GetGameSpeed()
	{
		return gameSpeeds[gameSpeedIndex];
	}

	public int GetGameSpeedIndex()
	{
		return gameSpeedIndex;
	}

	public bool IsPaused()
	{
		return gameSpeedIndex == 0;
	}

	#region Starts

	/// <summary>
	/// Ends the current game: the input state lets go of it and Game.instance is a new Game.
	/// </summary>
	public Game NewGame()
	{
		InputManager.instance.UnInitGame();
		return Game.instance = new Game();
	}

	/// <summary>
	/// The menus' starts: each runs on a new Game, then sets up fog of war from the players'
	/// territory and starts the game.
	/// </summary>
	public IEnumerator PlayRandomGameCo(MapGenerationSettings mapGenerationSettings, string activeFrontierId, bool isFogOfWar, List<string> activeModIds, bool isDLC1Enabled)
	{
		return StartGameCo(NewGame().PlayRandomGameCo(mapGenerationSettings, activeFrontierId, isFogOfWar, activeModIds, isDLC1Enabled));
	}

	public IEnumerator PlaySandbox(ScenarioGame scenarioGame, SandboxGameSettings sandboxGameSettings, ulong publishedFileId, List<string> injActiveModIds, bool isScenarioTest)
	{
		return StartGameCo(NewGame().PlaySandbox(scenarioGame, sandboxGameSettings, publishedFileId, injActiveModIds, isScenarioTest));
	}

	public IEnumerator StartMapEditorCo(MapGenerationSettings mapGenerationSettings)
	{
		return NewGame().StartMapEditorCo(mapGenerationSettings);
	}

	IEnumerator StartGameCo(IEnumerator setup)
	{
		yield return setup;
		Game.instance.InitAndRefreshFogOfWar();
		Game.instance.OnStartGame();
	}

	#endregion
}
