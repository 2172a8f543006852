using System.Collections.Generic;

/// <summary>
/// Shared temporaries and pools, so hot paths do not allocate. A pooled list or set is taken with
/// a Get method and handed back with Release, which clears it; it must not be used after that.
/// The shared temporaries are only valid until the next caller uses them.
/// </summary>
public static class ReusableData
{
	public static ValidityResult tempValidityResult = new ValidityResult();
	public static LandRoutePlacementError tempFloorTileLayerLandRoutePlacementError;
	public static List<Flag> tempCreatedFlags = new List<Flag>();
	public static HashSet<Building> tempBuildingHash0 = new HashSet<Building>();
	/// <summary>
	/// Both flip states, unflipped first, for trying a placement each way.
	/// </summary>
	public static bool[] flippedVals = new bool[] { false, true };

	#region Pools

	static class ListPool<T>
	{
		public static Stack<List<T>> pool = new Stack<List<T>>();
	}

	static class HashSetPool<T>
	{
		public static Stack<HashSet<T>> pool = new Stack<HashSet<T>>();
	}

	static Stack<EntityActionTimestamp> entityActionTimestampPool = new Stack<EntityActionTimestamp>();
	static Stack<PlayerActionTimestamp> playerActionTimestampPool = new Stack<PlayerActionTimestamp>();

	static List<T> GetList<T>()
	{
		return ListPool<T>.pool.Count > 0 ? ListPool<T>.pool.Pop() : new List<T>();
	}

	public static List<FloorTileLayer> GetLayerList()
	{
		return GetList<FloorTileLayer>();
	}

	public static List<Building> GetBuildingList()
	{
		return GetList<Building>();
	}

	public static List<Track> GetTrackList()
	{
		return GetList<Track>();
	}

	public static List<ItemDemand> GetItemDemandList()
	{
		return GetList<ItemDemand>();
	}

	public static List<ItemCategoryDemand> GetItemCategoryDemandList()
	{
		return GetList<ItemCategoryDemand>();
	}

	public static List<EntityActionTimestamp> GetEntityActionTimestampList()
	{
		return GetList<EntityActionTimestamp>();
	}

	public static List<PlayerActionTimestamp> GetPlayerActionTimestampList()
	{
		return GetList<PlayerActionTimestamp>();
	}

	public static HashSet<FloorIntVector2> GetCoordHash()
	{
		return HashSetPool<FloorIntVector2>.pool.Count > 0 ? HashSetPool<FloorIntVector2>.pool.Pop() : new HashSet<FloorIntVector2>();
	}

	public static EntityActionTimestamp GetEntityActionTimestamp()
	{
		return entityActionTimestampPool.Count > 0 ? entityActionTimestampPool.Pop() : new EntityActionTimestamp();
	}

	public static PlayerActionTimestamp GetPlayerActionTimestamp()
	{
		return playerActionTimestampPool.Count > 0 ? playerActionTimestampPool.Pop() : new PlayerActionTimestamp();
	}

	public static void Release<T>(List<T> list)
	{
		list.Clear();
		ListPool<T>.pool.Push(list);
	}

	public static void Release<T>(HashSet<T> hash)
	{
		hash.Clear();
		HashSetPool<T>.pool.Push(hash);
	}

	/// <summary>
	/// Returns a timestamp to the pool (EntityActionTimestamp.Release calls this); its references
	/// are dropped so the pool does not keep entities alive.
	/// </summary>
	public static void Release(EntityActionTimestamp entityActionTimestamp)
	{
		entityActionTimestamp.entity = null;
		entityActionTimestamp.action = 0;
		entityActionTimestampPool.Push(entityActionTimestamp);
	}

	/// <summary>
	/// Returns a timestamp to the pool (PlayerActionTimestamp.Release calls this).
	/// </summary>
	public static void Release(PlayerActionTimestamp playerActionTimestamp)
	{
		playerActionTimestamp.player = null;
		playerActionTimestamp.action = 0;
		playerActionTimestampPool.Push(playerActionTimestamp);
	}

	#endregion

	public static string FormatString(string format, params object[] args)
	{
		return string.Format(format, args);
	}

	public static string FormatString<T>(string format, T arg0)
	{
		return string.Format(format, arg0);
	}
}
