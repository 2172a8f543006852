/// <summary>
/// The actions that have a rebindable key; HotKeys.hotkeyDict maps each to its key.
/// </summary>
public enum HotKeyID
{
	MapEditorChangeScale,
}
