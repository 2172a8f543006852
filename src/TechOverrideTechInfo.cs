public class TechOverrideTechInfo
{
	public enum TechPresetType
	{
		Default,
		Researched,
	}

	public TechID techTypeId;
	public TechPresetType presetType;
}
