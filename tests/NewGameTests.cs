/*
 * Starts single-player games through HostRun scripts (random games, sandbox games and the map
 * editor) and checks the state each start builds: players and headquarters, codex and market
 * contents, tick limit and score mode, overrides and sandbox settings, and fog of war with its
 * effect on building placement. The helpers build each start call from the shared two-player map
 * settings, and each test then reads Game.instance.
 */
using System.Collections.Generic;
using Xunit;

public class NewGameTests
{
	/// <summary>
	/// JSON fields without braces so callers can append more; seed 5, 48x48, one human and one AI.
	/// </summary>
	const string twoPlayers = "\"seed\":5,\"width\":48,\"height\":48,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bot\",\"isAI\":true}]";

	static Game PlayRandom(string extraSettings = "", bool isFogOfWar = false, bool isDLC1Enabled = false)
	{
		// PlayRandom(",\"tickLimit\":1000") sends {seed…,"tickLimit":1000} "" false [] false:
		// settings, an empty string, the fog flag, an empty list and the DLC flag.
		HostRun.Run("call CoreManager PlayRandomGameCo {" + twoPlayers + extraSettings + "} \"\" " + (isFogOfWar ? "true" : "false") + " [] " + (isDLC1Enabled ? "true" : "false") + "\n");
		return Game.instance;
	}

	static Game PlaySandbox(string settings)
	{
		// The sandbox settings go at the top level and the map fields in a nested
		// mapGenerationSettings object.
		HostRun.Run("call CoreManager PlaySandbox null {" + settings + ",\"mapGenerationSettings\":{" + twoPlayers + "}} 0 [] false\n");
		return Game.instance;
	}

	[Fact]
	public void RandomGameCreatesPlayersWithHeadquartersOnOwnedLand()
	{
		Game game = PlayRandom();
		List<Player> players = game.playerManager.players;
		// One of the two players is AI; players[0] is the local player and has no AI.
		Assert.Equal(2, game.playerManager.playerCount);
		Assert.Equal(1, game.playerManager.aiPlayerCount);
		Assert.Same(players[0], Player.me);
		Assert.Null(players[0].ai2);
		for (int i = 0; i < players.Count; i++)
		{
			// gameId matches the list index, and each headquarters stands on a tile its player
			// owns.
			Assert.Equal(i, players[i].gameId);
			Assert.Equal(BuildingID.Headquarters, players[i].headquarters.typeId);
			Assert.Same(players[i], players[i].headquarters.occupierData.mainBaseLayer.parentTile.owner);
			// Space_Port is available by default.
			Assert.Contains(BuildingID.Space_Port, players[i].buildingAvailabilityHash);
		}
		// Without the DLC its building is not in the codex.
		Assert.False(game.codex.TryGetInfo(EntityInfo.Type.BUILDING, (byte)BuildingID.Floating_Watchtower, out _));
		// The default market has three trader reputation levels.
		Assert.Equal(3, game.marketData.traderReputationLevelInfos.Count);
	}

	[Fact]
	public void ASecondStartInOneProcessHoldsNoneOfTheFirstGame()
	{
		// The same seed gives the same entity count only if nothing from the first game is left
		// over.
		int entityCount = PlayRandom().entityDict.Count;
		HostRun.Run("call CoreManager PlayRandomGameCo {" + twoPlayers + "} \"\" false [] false\n", false);
		Assert.Equal(entityCount, Game.instance.entityDict.Count);
		HostRun.Run("call CoreManager StartMapEditorCo {" + twoPlayers + "}\n", false);
		// A map editor start has no players, buildings or flags.
		Assert.Empty(Game.instance.playerManager.players);
		Assert.DoesNotContain(Game.instance.entityDict.Values, entity => entity is Building || entity is Flag);
	}

	[Fact]
	public void TickLimitZeroIsNoLimitAndSetsFrontierScoreMode()
	{
		Game game = PlayRandom();
		// tickLimit omitted gives int.MaxValue and mode 0.
		Assert.Equal(int.MaxValue, game.gameTickLimit);
		Assert.Equal(0, game.frontierScoreMode);

		game = PlayRandom(",\"tickLimit\":1000,\"victoryMeasurements\":[{\"typeId\":\"CashMoney\"}]");
		// 1000 with a CashMoney measurement gives mode 1; with VictoryPoints, mode 2.
		Assert.Equal(1000, game.gameTickLimit);
		Assert.Equal(1, game.frontierScoreMode);
		Assert.Single(game.victoryData.victoryMeasurements);

		game = PlayRandom(",\"tickLimit\":1000,\"victoryMeasurements\":[{\"typeId\":\"VictoryPoints\"}]");
		Assert.Equal(2, game.frontierScoreMode);
	}

	[Fact]
	public void OverridesDisableBuildingsResearchTechsAndReplaceMarketLevels()
	{
		// The DLC is on so Floating_Watchtower is available next to the disabled Woodcutter.
		Game game = PlayRandom(",\"buildingOverrideInfo\":{\"overrideBuildings\":[{\"buildingTypeId\":\"Woodcutter\",\"presetState\":\"Disabled\"}]}"
			+ ",\"techOverrideInfo\":{\"overrideTechs\":[{\"techTypeId\":\"Masonry\",\"presetType\":\"Researched\"}]}"
			+ ",\"marketOverrideInfo\":{\"traderReputationLevelInfos\":[{\"reputation\":\"Friendly\",\"amount\":50}]}", isDLC1Enabled: true);
		foreach (Player player in game.playerManager.players)
		{
			Assert.DoesNotContain(BuildingID.Woodcutter, player.buildingAvailabilityHash);
			Assert.Contains(BuildingID.Floating_Watchtower, player.buildingAvailabilityHash);
			// Forestry is pre-researched, Masonry comes from the override, Shipbuilding from neither.
			Assert.Equal(1, player.researchedTechCountDict[TechID.Forestry]);
			Assert.Equal(1, player.researchedTechCountDict[TechID.Masonry]);
			Assert.False(player.researchedTechCountDict.ContainsKey(TechID.Shipbuilding));
		}
		// The override replaces the Friendly level's amount with 50.
		Assert.Equal(50, game.marketData.traderReputationLevelInfos.Find(l => l.reputation == TraderReputation.Friendly).amount);
	}

	[Fact]
	public void SandboxMarketOffRemovesSpacePortsUntilSwitchedOnAndResearchAllRepeatsTechs()
	{
		Game game = PlaySandbox("\"marketSetting\":\"OFF\",\"techResearchSetting\":\"ALL\"");
		foreach (Player player in game.playerManager.players)
		{
			// Market OFF removes both space port sizes.
			Assert.DoesNotContain(BuildingID.Space_Port, player.buildingAvailabilityHash);
			Assert.DoesNotContain(BuildingID.Space_Port_Large, player.buildingAvailabilityHash);
			// ALL researches Shipbuilding three times.
			Assert.Equal(3, player.researchedTechCountDict[TechID.Shipbuilding]);
			// A tech without repeats stays researched once though both the setting and the
			// pre-research grant it.
			Assert.Equal(1, player.researchedTechCountDict[TechID.Forestry]);
			Assert.Equal(1, player.researchedTechCountDict[TechID.Masonry]);
		}

		// Switching the market on gives every player both space ports back.
		HostRun.Run("call Game ChangeMarketEnabled true\n", false);
		Assert.True(game.isMarketEnabled);
		foreach (Player player in game.playerManager.players)
		{
			Assert.Contains(BuildingID.Space_Port, player.buildingAvailabilityHash);
			Assert.Contains(BuildingID.Space_Port_Large, player.buildingAvailabilityHash);
		}
	}

	[Fact]
	public void SandboxTerritoryOffLeavesTilesUnowned()
	{
		// With territory OFF no tile has an owner.
		Game game = PlaySandbox("\"territorySetting\":\"OFF\"");
		foreach (FloorTile tile in game.floorData.tiles)
			Assert.Null(tile.owner);
	}

	static FloorTile FarthestTile(Game game, Player player)
	{
		FloorIntVector2 hq = player.headquarters.occupierData.mainBaseLayer.coord;
		FloorTile farthest = null;
		foreach (FloorTile tile in game.floorData.tiles)
		{
			// The strict > keeps the first tile found when distances tie.
			if (farthest == null || FloorIntVector2.Distance(hq, tile.coord) > FloorIntVector2.Distance(hq, farthest.coord))
				farthest = tile;
		}
		return farthest;
	}

	static ValidityResultType WoodcutterCheck(Game game, Player player, FloorTile tile)
	{
		ValidityResult result = new ValidityResult();
		// A level-1 Woodcutter at the tile's land layer with default rotation, needing land owned
		// by the player; only the result type is returned.
		game.IsValidBuildingPosition(player, tile.landLayer, BuildingID.Woodcutter, Age.LEVEL_1, FloorIntVector2.DEFAULT_ROTATION, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result);
		return result.type;
	}

	[Fact]
	public void FogHidesUnexploredTilesAndShowsOwnTerritory()
	{
		Game game = PlayRandom(isFogOfWar: true);
		foreach (Player player in game.playerManager.players)
		{
			foreach (FloorTile tile in game.floorData.tiles)
			{
				// Every owned tile is visible to its owner.
				if (tile.owner == player)
					Assert.Equal(FloorTile.FogOfWar.VISIBLE, tile.GetFogOfWar(player));
			}
			FloorTile far = FarthestTile(game, player);
			// The farthest tile from the headquarters is unexplored, and a Woodcutter there is
			// rejected for lying outside the fog.
			Assert.Equal(FloorTile.FogOfWar.NONE, far.GetFogOfWar(player));
			Assert.Equal(ValidityResultType.Outside_Fog_Of_War, WoodcutterCheck(game, player, far));
		}

		// A refresh keeps explored tiles explored: a tile seen earlier is INVISIBLE, not NONE, once unseen.
		Player me = Player.me;
		FloorTile seen = me.headquarters.occupierData.mainBaseLayer.parentTile;
		// Taking the tile's owner and all buildings away leaves nothing to keep it visible.
		seen.owner = null;
		me.buildings.Clear();
		HostRun.Run("call Game RefreshAllFogOfWar\n", false);
		Assert.Equal(FloorTile.FogOfWar.INVISIBLE, seen.GetFogOfWar(me));
	}

	[Fact]
	public void WithoutFogNoTileIsUnexplored()
	{
		Game game = PlayRandom();
		foreach (Player player in game.playerManager.players)
		{
			foreach (FloorTile tile in game.floorData.tiles)
				Assert.NotEqual(FloorTile.FogOfWar.NONE, tile.GetFogOfWar(player));
			Assert.NotEqual(ValidityResultType.Outside_Fog_Of_War, WoodcutterCheck(game, player, FarthestTile(game, player)));
		}
	}
}
