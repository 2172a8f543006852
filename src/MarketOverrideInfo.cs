/// <summary>
/// Changes a scenario or generated map makes to the market's defaults.
/// </summary>
public class MarketOverrideInfo
{
}
