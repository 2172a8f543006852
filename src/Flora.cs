using UnityEngine;

/// <summary>
/// Trees, decorations, rocks and the other fixed features of the land. The preset values let a
/// map place a flora with a given look; their defaults mean "pick one".
/// </summary>
public class Flora : Entity
{
	public enum Category
	{
		Tree,
		Decoration,
		Rock,
		MountainMine,
	}

	public FloraID typeId
	{
		get { return (FloraID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 presetSubPosition, float presetRotation, float presetScale,
		Color presetColour1, float presetColour2Factor, Color presetColour2)
	{
		throw new System.NotImplementedException("issue 5");
	}

	/// <summary>
	/// Readies a flora made with Entity.GenerateObject as a placement preview: it occupies no
	/// layer and is never registered with the game.
	/// </summary>
	public void OnTempCreation()
	{
		throw new System.NotImplementedException("issue 5");
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
