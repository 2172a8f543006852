/// <summary>
/// A building's request for an amount of items of any type in one category; amount falls as
/// items are sourced. Game checks it at checkTick (-1: no check pending).
/// </summary>
public class ItemCategoryDemand
{
	public int category;
	public int amount;
	public int checkTick = -1;
	public Building sourcingBuilding;
}
