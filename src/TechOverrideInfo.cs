using System.Collections.Generic;

/// <summary>
/// Techs a generated map presets for every player.
/// </summary>
public class TechOverrideInfo
{
	public List<TechOverrideTechInfo> overrideTechs = new List<TechOverrideTechInfo>();
}
