// Stand-in for the game's presentation layer (the map editor's panel): the options its tools read.
public class MapEditorUI
{
	public static MapEditorUI instance = new MapEditorUI();

	/// <summary>
	/// Whether sculpting repaints the terrain type by height.
	/// </summary>
	public bool isAutoTerrain;
}
