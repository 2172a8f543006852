// Stand-in for the game's presentation layer (the world renderer's root): holds the floor renderer and the map editor's brush projector.
using UnityEngine;

public class GameRender
{
	public static GameRender instance = new GameRender();

	public FloorRender floorRender = new FloorRender();

	/// <summary>
	/// The map editor brush projector; the clear-entities tool shows it and moves it under the pointer.
	/// </summary>
	public Transform godSculptPrj = new GameObject("GodSculptProjector").transform;
}
