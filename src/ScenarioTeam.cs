/*
 * A team that lists the scenario player slots belonging to it.
 */
using System.Collections.Generic;

public class ScenarioTeam
{
	public List<ScenarioPlayer> players = new List<ScenarioPlayer>();
}
