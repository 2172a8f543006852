/// <summary>
/// The structure types a building places around itself.
/// </summary>
public enum StructureID : byte
{
	None,
	Pier,
	Tree_Field,
	Train_Platform,
}

public static class StructureIDExtensions
{
	public static StructureInfo ToInfo(this StructureID typeId)
	{
		return Game.instance.codex.GetInfo<StructureInfo>(EntityInfo.Type.STRUCTURE, (byte)typeId);
	}

	/// <summary>
	/// The localised plural name, from the term "Structure_{id}_Plural" (e.g.
	/// "Structure_Tree_Field_Plural").
	/// </summary>
	public static string GetPluralName(this StructureID typeId)
	{
		return I2.Loc.LocalizationManager.GetTranslation("Structure_" + typeId + "_Plural");
	}
}
