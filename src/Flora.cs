using System.Collections.Generic;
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

	public Vector3 presetSubPosition;
	public float presetRotation;
	public float presetScale = 1;
	public Color presetColour1;
	public float presetColour2Factor = 1;
	public Color presetColour2;

	/// <summary>
	/// Stands the flora on the land layers of its info's offsets (rotated), as its info's occupier type.
	/// </summary>
	public void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 presetSubPosition, float presetRotation, float presetScale,
		Color presetColour1, float presetColour2Factor, Color presetColour2)
	{
		this.presetSubPosition = presetSubPosition;
		this.presetRotation = presetRotation;
		this.presetScale = presetScale;
		this.presetColour1 = presetColour1;
		this.presetColour2Factor = presetColour2Factor;
		this.presetColour2 = presetColour2;
		FloraInfo floraInfo = GetInfo<FloraInfo>();
		List<FloorTileLayer> layers = new List<FloorTileLayer>();
		foreach(BuildingBaseOffset offset in floraInfo.baseOffsets)
		{
			FloorTileLayer layer = Game.instance.floorData.GetLandLayer(mainBaseLayer.coord + FloorIntVector2.Rotate(offset.coord, rotation.ToRotationInt()));
			if(layer != null)
			{
				layers.Add(layer);
			}
		}
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(mainBaseLayer, layers, rotation, floraInfo.occupierType);
	}

	/// <summary>
	/// Readies a flora made with Entity.GenerateObject as a placement preview: it occupies no
	/// layer and is never registered with the game.
	/// </summary>
	public void OnTempCreation()
	{
		AddDataComponent(new EntityOccupierData() { occupierType = GetInfo<FloraInfo>().occupierType });
	}

#region Overrides
	public override string ToString()
	{
		return "{0}[{1}] {2} {3}".FormatString(GetType().Name, uid, typeId, occupierData != null && occupierData.mainBaseLayer != null ? occupierData.mainBaseLayer.coord.ToString() : "-");
	}
#endregion
}
