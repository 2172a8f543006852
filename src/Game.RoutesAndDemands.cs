/*
 * Manages the live board's land routes, the timed queues for demands and actions, and the scenario
 * editor's map checks. Roads are built in a fixed order: layers are checked and height-adjusted,
 * end flags are created, a LandRoute entity is linked to every layer, the layers and their
 * neighbours are re-rendered, and then building connections and item demands are rechecked. Unit,
 * item, category, building-need, entity-action and player-action requests are all kept in
 * dictionaries keyed by game tick. Each request stores its tick so it can be found and removed
 * from its bucket later. Scratch collections in ReusableData and the tempLayer/tempLayers fields
 * are shared between these methods and are cleared before each use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using I2.Loc;
using Newtonsoft.Json;


using Debug = UnityEngine.Debug;


/**
@Summary The live game board state, containing tile and entity information.
*/
public partial class Game {

	#region Paths
	/// <summary>
	/// Returns false when any layer is below water, when height adjustment fails, when a single
	/// layer is a bridge, or when a multi-layer route crosses a tile whose owner is not the player.
	/// One layer that already has a road only gets a flag, which splits that road. One empty layer
	/// gets a flag plus a one-tile route. Two or more layers get a route through all of them, flags
	/// at whichever ends lack one, and a carrier demand. isDummy selects CreateDummyEntity instead
	/// of CreateEntity.
	/// </summary>
	public bool CreateRoad(LandRouteID routeTypeId, List<FloorTileLayer> floorTileLayers, Player player, bool isDummy = false) {

		LandRoute newLandRoute = null;

		var layerCount = floorTileLayers.Count;
		
		for(var i = 0; i < layerCount; i++) {

			FloorTileLayer floorTileLayer = floorTileLayers[i];

			// The check is interleaved with RemoveDrawingLandRoute, so layers before a below-water
			// one have already had their drawing route removed when this returns false.
			if(floorTileLayer.IsBelowWater()) {
				return false;
			}
	
			floorTileLayer.RemoveDrawingLandRoute();

		}


		// Heights are adjusted for the whole list before any flag or route entity exists, so a
		// failure here creates no entities.
		if(!AutoAdjustLayersForLandRoute(player, floorTileLayers)) {
			return false;
		}


		// Every flag this call creates is recorded here and read back at the end to recheck
		// building transport connections from each flag's layer.
		ReusableData.tempCreatedFlags.Clear();
		List<FloorTileLayer> tempAffectedLayers = new List<FloorTileLayer>();

		if(layerCount == 1) {

			var tempLayer = floorTileLayers[0];
			
			if(tempLayer.type == FloorTileLayer.Type.BRIDGE) {
				return false;
			}



			// No route entity is created in this case, so newLandRoute stays null and the final
			// refresh block is skipped; only the flag and the hasSplitPath field change.
			if(tempLayer.roads.Count > 0) { //existing road + new road
				ReusableData.tempCreatedFlags.Add(CreateFlag(tempLayer, player, isDummy));
				hasSplitPath = true;
			}
			else {
				ReusableData.tempCreatedFlags.Add(CreateFlag(tempLayer, player, isDummy));

				if(isDummy) {
					newLandRoute = CreateDummyEntity<LandRoute>((byte)routeTypeId);
				}
				else {
					newLandRoute = CreateEntity<LandRoute>((byte)routeTypeId);
				}


				// layerCount is 1 in this branch, so this runs once.
				for(int i = 0; i < layerCount; i++) {
                    tempLayer = floorTileLayers[i];

                    tempLayer.AddRoad(newLandRoute);
                    newLandRoute.layers.Add(tempLayer);
                    tempAffectedLayers.Add(tempLayer);
                }
 
				// For ice layers the computed neighbour status is copied onto the land layer of
				// the same tile, which is then re-rendered so it shows the same road shape. This
				// branch copies only the status, while the multi-layer loop also copies the type
				// id and rotation.
				foreach(FloorTileLayer flayer in tempAffectedLayers) {
					flayer.RefreshLandRoute(); //it's in a function so don't remove the separation between these two lines

					if(flayer.type == FloorTileLayer.Type.ICE) {
                        var landLayer = flayer.parentTile.landLayer;
                        Debug.Log("------ layer["+ flayer.coord + "].landRouteNeighbourStatus:" + flayer.landRouteNeighbourStatus);
                        if (landLayer != null)
                        {
                            landLayer.landRouteNeighbourStatus = flayer.landRouteNeighbourStatus;
                            Debug.Log("               landLayer.landRouteNeighbourStatus:" + landLayer.landRouteNeighbourStatus);
                            landLayer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
                        }
                    }
				}
				// OnCreation runs only after every layer has been attached to the route.
				newLandRoute.OnCreation(player);
				landRoutes.Add(newLandRoute);
			}
		}
		else if(layerCount > 1) {
			var tempLayer = floorTileLayers[0];

			//REQUIRE ALL TO BE SAME OWNER
			foreach(var layer in floorTileLayers) {
				if(!object.ReferenceEquals(layer.parentTile.owner, player)) {
					Debug.LogError ("--- Could not place tiles at: " + layer.coord+", owner was: " + layer.parentTile.owner +
						" player is: " + player);
					return false;
				}
			}

			// Existing end flags are reused, so a new route that starts at another route's flag
			// joins at that same flag instead of stacking a second one.
			if(tempLayer.flag == null) {
				ReusableData.tempCreatedFlags.Add(CreateFlag(tempLayer, player, isDummy));
			}
			{
				tempLayer = floorTileLayers[floorTileLayers.Count-1];
				if(tempLayer.flag == null) {
					ReusableData.tempCreatedFlags.Add(CreateFlag(tempLayer, player, isDummy));
				}

				if(isDummy) {
					newLandRoute = CreateDummyEntity<LandRoute>((byte)routeTypeId);
				}
				else {
					newLandRoute = CreateEntity<LandRoute>((byte)routeTypeId);
				}

				// Each layer records offsets to its previous and next layer. For coords (3,4),
				// (4,4), (4,5), the middle layer gains (-1,0) and (0,1), and each end gains one
				// offset. The set is created lazily with the ID comparer and adds to any
				// directions already stored by other routes.
				for(int i = 0; i < layerCount; i++) {
					tempLayer = floorTileLayers[i];

					tempLayer.AddRoad(newLandRoute);

					if(i > 0) {
						if(tempLayer.pathDirectionHash == null) {
							tempLayer.pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
						}

						tempLayer.pathDirectionHash.Add(floorTileLayers[i-1].coord - tempLayer.coord);
					}
					if(i < layerCount-1) {
						if(tempLayer.pathDirectionHash == null) {
							tempLayer.pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
						}
						tempLayer.pathDirectionHash.Add(floorTileLayers[i+1].coord - tempLayer.coord);
					}

					newLandRoute.AddLayer(tempLayer);
					tempAffectedLayers.Add(tempLayer);
				}
				{
                    
                    // Each affected layer is refreshed, and then all of its neighbours are
                    // refreshed, so tiles beside the route redraw their connection shapes. The
                    // tempLayer and tempLayers fields serve as scratch, and tempLayers is cleared
                    // before GetNeighbours fills it for each layer.
                    var count = tempAffectedLayers.Count;
                    for (var i = 0; i < count; i++)
                    {
                        this.tempLayer = tempAffectedLayers[i];
                        this.tempLayer.RefreshLandRoute(); //it's in a function so don't remove the separation between these two lines
                        if (this.tempLayer.type == FloorTileLayer.Type.ICE)
                        {
                            var landLayer = this.tempLayer.parentTile.landLayer;
                            Debug.Log("------ tempLayer[" + this.tempLayer.coord + "].landRouteNeighbourStatus:" + this.tempLayer.landRouteNeighbourStatus);
                            if (landLayer != null)
                            {
                                landLayer.landRouteTypeId = this.tempLayer.landRouteTypeId;
                                landLayer.landRouteNeighbourStatus = this.tempLayer.landRouteNeighbourStatus;
                                landLayer.landRouteNeighbourRotation = this.tempLayer.landRouteNeighbourRotation;
                                Debug.Log("               landLayer.landRouteNeighbourStatus:" + landLayer.landRouteNeighbourStatus);
                                landLayer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
                            }
                        }

                        this.tempLayers.Clear();
                        this.tempLayer.GetNeighbours(this.tempLayers);
                        var neighbourIndex = this.tempLayers.Count;
                        // Counts down from Count-1 to 0, visiting each neighbour once.
                        while (neighbourIndex --> 0)
                        {
                            this.tempLayers[neighbourIndex].RefreshLandRoute();
                        }
                    }
				}
				newLandRoute.OnCreation(player);

				// With more than one layer this list is never empty, so the recheck always starts
				// from the route's last layer.
				if(tempAffectedLayers.Count > 0) {
					player.RecheckBuildingTransportConnectionsFromLayer(tempAffectedLayers[tempAffectedLayers.Count-1]);
				}

				// Flags are read back from the end layers after creation, so both new flags and
				// reused existing flags are linked to the route.
				newLandRoute.SetFlags(floorTileLayers[0].flag, floorTileLayers[floorTileLayers.Count-1].flag);
				landRoutes.Add(newLandRoute);

				// The carrier request is scheduled for the next tick through MarkUnitDemand, not
				// filled immediately; -1 is passed as the worker building unit id.
				DemandUnit(UnitID.CARRIER, newLandRoute, player, -1);


			}
		}


		// Runs for every successful branch, including the split case where only a flag was made.
		foreach(var tempCreatedFlag in ReusableData.tempCreatedFlags) {
			player.RecheckBuildingTransportConnectionsFromLayer(tempCreatedFlag.layer);
		}

		player.RecheckAllItemDemands();
		

		// Null when a flag split an existing road, and also when neither layer-count branch ran.
		if(newLandRoute != null) {
			if(newLandRoute.flag1 != null) {
				newLandRoute.flag1.RefreshAllItemRoutes();
			}
			if(newLandRoute.flag2 != null) {
				newLandRoute.flag2.RefreshAllItemRoutes();
			}

			foreach(FloorTileLayer layer in newLandRoute.layers) {
				// Height occupation is reserved with the unit leeway, and priority clearance is
				// rechecked on every route layer.
				layer.SetHeightOccupation(FloorData.unitHeightLeewayNeeded);
				player.CheckPriorityLayerClearance(layer);
			}
		}

		return true;
	}
	/// <summary>
	/// Steps run in order: the route's unit demands are dropped, buildings at both flags are
	/// gathered, the route leaves landRoutes and is destroyed, connections are optionally
	/// reassigned, the unit is detached, and priority clearance is rechecked. Always returns true.
	/// </summary>
	public bool DestroyLandRoute(LandRoute landRoute, bool isDestroyUnit, bool isDestroyRoadDirectly = false) {


		Player player = landRoute.ownerData.owner;


		// Walks the owner's unit demands backwards because RemoveUnitDemand also calls
		// player.RemoveUnitDemand, which can shrink this list. Passing true also pulls each demand
		// out of its pending tick bucket.
		var unitDemandCount = landRoute.ownerData.owner.unitDemands.Count;
		while(unitDemandCount --> 0) {
			UnitDemand unitDemand = landRoute.ownerData.owner.unitDemands[unitDemandCount];
			if(unitDemand.sourcingEntity == landRoute) {
				RemoveUnitDemand(unitDemand, true);
			}
		}
		
		// Shared scratch set, cleared first. The hash set ensures a building attached to both
		// flags is reassigned only once.
		var tempBuildingHash = ReusableData.tempBuildingHash0;
		tempBuildingHash.Clear();

		if(landRoute.flag1 != null) {
			foreach(Building building in landRoute.flag1.ownerBuildings) {
				tempBuildingHash.Add(building);
			}
		}
		if(landRoute.flag2 != null) {
			foreach(Building building in landRoute.flag2.ownerBuildings) {
				tempBuildingHash.Add(building);
			}
		}



		landRoutes.Remove(landRoute);
		OnEntityDestroyed(landRoute);

		if(isDestroyRoadDirectly) { //usually this is done automatically via another function automatically
			
			// The buildings were gathered before OnEntityDestroyed, so this set is still usable
			// after the route is torn down.
			foreach(Building building in tempBuildingHash) {
				building.ReassignTransportConnections();
			}
		}



		// The unit is always freed from its demand and route; it is sent back to the printer only
		// when isDestroyUnit is true.
		if(landRoute.unit != null) {
			landRoute.unit.UnsetSourceDemand();
			landRoute.unit.UnsetLandRoute();


			if(isDestroyUnit) {
				landRoute.unit.RecycleToPrinter(true);
			}
		}

		foreach(FloorTileLayer floorTileLayer in landRoute.layers) {
			player.CheckPriorityLayerClearance(floorTileLayer);
		}

		return true;
	}
	/// <summary>
	/// Marks layers with a path type and its directions. Unlike CreateRoad, it creates no flags, no
	/// LandRoute entity and no carrier demand. Returns false only when an ownership check fails
	/// (and PlayerOwned is required) or when enabled height adjustment fails; otherwise it returns
	/// true.
	/// </summary>
	public bool CreatePath(LandRouteID pathTypeId, List<FloorTileLayer> layers, Player player, 
		TerritoryOwnershipRequirementType territoryOwnershipRequirementType=TerritoryOwnershipRequirementType.PlayerOwned,
		bool shouldAutoAdjustHeights=true) {

		var layerCount = layers.Count;

		for(var i = 0; i < layerCount; i++) {
			
			var tempLayer = layers[i];

			// With TerritoryOwnershipRequirementType other than PlayerOwned, tiles of any owner
			// are accepted.
			if(territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwned) {
				if(!object.ReferenceEquals(tempLayer.parentTile.owner, player)) {
					return false;
				}
			}

			tempLayer.RemoveDrawingLandRoute();

		}


		if(shouldAutoAdjustHeights) {
			if(!AutoAdjustLayersForLandRoute(player, layers)) {
				return false;
			}
		}




		for(int i = 0; i < layerCount; i++) {
			
			FloorTileLayer tempLayer = layers[i];
			// Only layers that have no route or already have a path take the new type; a layer
			// holding a non-path route keeps its type but may still gain directions below.
			if(tempLayer.landRouteTypeId == LandRouteID._None || tempLayer.landRouteTypeId.IsPath()) {
				tempLayer.SetLandRoute(pathTypeId, FloorTileLayer.LandRouteSetType.ADD_PATH);
			}

			// Directions are recorded only on free layers or on layers occupied by a flag or a
			// track; any other occupied layer gets no link entries.
			if(!tempLayer.IsOccupied() || tempLayer.occupier.type == EntityInfo.Type.FLAG || tempLayer.occupier.type == EntityInfo.Type.TRACK) {
				if(i > 0) {
					if(tempLayer.pathDirectionHash == null) {
						tempLayer.pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
					}
					tempLayer.pathDirectionHash.Add(layers[i-1].coord - tempLayer.coord);
				}
				if(i < layerCount-1) {
					if(tempLayer.pathDirectionHash == null) {
						tempLayer.pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
					}
					tempLayer.pathDirectionHash.Add(layers[i+1].coord - tempLayer.coord);
				}
			}
		}

		// Refreshing runs in a separate pass after every direction is stored, so each layer and
		// its neighbours render against the final set of directions.
		for(int i = 0; i < layerCount; i++) {
			FloorTileLayer tempLayer = layers[i];
			tempLayer.RefreshLandRoute(); //it's in a function so don't remove the separation between these two lines

			tempLayers.Clear();
			tempLayer.GetNeighbours(tempLayers);
			int neighbourIndex = tempLayers.Count;
			while(neighbourIndex --> 0) {
				tempLayers[neighbourIndex].RefreshLandRoute();
			}


		}

		foreach(FloorTileLayer layer in layers) {
			layer.SetHeightOccupation(FloorData.unitHeightLeewayNeeded);
			player.CheckPriorityLayerClearance(layer);
		}


		// Requires a non-empty list; the recheck starts from the last layer.
		player.RecheckBuildingTransportConnectionsFromLayer(layers[layers.Count-1]);
		
		
		player.RecheckAllItemDemands();
		player.RecheckRoadImprovers();

		return true;
	}
	#endregion
	#region Unit Demands
	/// <summary>
	/// A null entity is ignored. Otherwise the demand is registered with the player, and also with
	/// the building when the source is a building, and is queued for the next tick.
	/// </summary>
	public void DemandUnit(UnitID unitTypeId, Entity entity, Player player, int workerBuildingUnitId) {

		if(entity == null) {
			return;
		}


		var demand = new UnitDemand {
			unitTypeId = unitTypeId,
			sourcingEntity = entity,
			player = player,
	
			buildingUnitId = workerBuildingUnitId
		};

		player.AddUnitDemand(demand);

		if(entity.type == EntityInfo.Type.BUILDING) {
			(entity as Building).AddUnitDemand(demand);
		}

		// Example: at gameTick 500 the demand is first checked in bucket 501.
		MarkUnitDemand(demand, gameTick+1);

	}
	/// <summary>
	/// The tick is stored on the demand so removal can find its bucket. This does not remove the
	/// demand from any earlier bucket, so re-marking without removing it first leaves it in two
	/// lists.
	/// </summary>
	public void MarkUnitDemand(UnitDemand unitDemand, int tick) {

		unitDemand.checkTick = tick;

		List<UnitDemand> unitDemands;
		if(unitDemandTimestamps.TryGetValue(unitDemand.checkTick, out unitDemands)) {
			unitDemands.Add(unitDemand);
		}
		else {
			unitDemands = new List<UnitDemand>();
			unitDemandTimestamps.Add(unitDemand.checkTick, unitDemands);
			unitDemands.Add(unitDemand);
		}
	}
	/// <summary>
	/// With isRemoveTimestamp false (the default), the demand stays in its tick bucket after it
	/// leaves the player and the building.
	/// </summary>
	public void RemoveUnitDemand(UnitDemand demand, bool isRemoveTimestamp = false) {

		if(demand.sourcingEntity.type == EntityInfo.Type.BUILDING) {
			(demand.sourcingEntity as Building).RemoveUnitDemand(demand);
		}

		List<UnitDemand> unitDemands;
		if(isRemoveTimestamp && unitDemandTimestamps.TryGetValue(demand.checkTick, out unitDemands)) {
			unitDemands.Remove(demand);
		}

		demand.player.RemoveUnitDemand(demand);
	}

	/// <summary>
	/// New buckets take their list from the ReusableData pool rather than allocating one.
	/// </summary>
	public void MarkItemDemand(ItemDemand itemDemand, int tick) {

		itemDemand.checkTick = tick;

		List<ItemDemand> itemDemands;
		if(!itemDemandTimestampDict.TryGetValue(itemDemand.checkTick, out itemDemands)) {
			itemDemands = ReusableData.GetItemDemandList();
			itemDemandTimestampDict.Add(itemDemand.checkTick, itemDemands);
		}

		itemDemands.Add(itemDemand);
		
	}
	/// <summary>
	/// Removes the demand from its current bucket first, so it ends up in only one. A tick of -1
	/// means the next tick: at gameTick 100 it is re-marked into bucket 101.
	/// </summary>
	public void UpdateItemDemand(ItemDemand itemDemand, int tick = -1) {
		RemoveItemDemand(itemDemand);

		if(tick == -1) {
			tick = this.gameTick+1;
		}

		MarkItemDemand(itemDemand, tick);
	}
	/// <summary>
	/// Empty bucket lists remain in the dictionary after removal.
	/// </summary>
	public void RemoveItemDemand(ItemDemand demand) {
		
		List<ItemDemand> itemDemands;
		if(itemDemandTimestampDict.TryGetValue(demand.checkTick, out itemDemands)) {
			itemDemands.Remove(demand);
		}
	}



	/// <summary>
	/// Follows the same bucket pattern as item demands, with pooled lists and the tick stored on
	/// the demand.
	/// </summary>
	public void MarkItemCategoryDemand(ItemCategoryDemand itemCategoryDemand, int timeStamp) {

		itemCategoryDemand.checkTick = timeStamp;


		List<ItemCategoryDemand> demands;
		if(!itemCategoryDemandTimestamps.TryGetValue(itemCategoryDemand.checkTick, out demands)) {
			demands = ReusableData.GetItemCategoryDemandList();
			itemCategoryDemandTimestamps.Add(itemCategoryDemand.checkTick, demands);
		}

		demands.Add(itemCategoryDemand);
		
	}
	public void RemoveItemCategoryDemand(ItemCategoryDemand demand) {
		List<ItemCategoryDemand> demands;
		if(itemCategoryDemandTimestamps.TryGetValue(demand.checkTick, out demands)) {
			demands.Remove(demand);
		}
	}


	#region Sourcing Items
	/// <summary>
	/// Returns true only when the pathfinder has reduced amount to 0; partial sourcing returns
	/// false with the remainder left on the demand. Storage-sourced demands need a non-null import
	/// building hash before any sourcing is tried.
	/// </summary>
	public bool TrySourceItem(ItemDemand itemDemand) {


		if(itemDemand.sourceType == ItemDemand.SourceType.Storage &&
			itemDemand.sourcingBuilding.temporaryStorageData.importBuildingHash == null) return false;


		if(!itemDemand.HasRoomAtSourcingBuilding()) return false;


		RoutePathfinder.SourceItems(itemDemand);


		return itemDemand.amount == 0;
	}
	public bool TrySourceCategoryItem(ItemCategoryDemand itemCategoryDemand) {
		// With no incoming storage room at the building, sourcing is not attempted.
		if(!itemCategoryDemand.sourcingBuilding.incomingStorageData.HasRoom()) {
			return false;
		}

		RoutePathfinder.SourceCategoryItems(itemCategoryDemand);

		return itemCategoryDemand.amount == 0;
	}
	#endregion


	/// <summary>
	/// Unlike the item lists, a new bucket here allocates a fresh list.
	/// </summary>
	public void MarkBuildingActiveNeedTimestamp(BuildingActiveNeedTimestamp buildingActiveNeedTimestamp, int tick) {
		List<BuildingActiveNeedTimestamp> buildingActiveNeedTimestamps;

		if(this.buildingActiveNeedsTimestamps.TryGetValue(tick, out buildingActiveNeedTimestamps)) {
			buildingActiveNeedTimestamps.Add(buildingActiveNeedTimestamp);
		}
		else {
			buildingActiveNeedTimestamps = new List<BuildingActiveNeedTimestamp>();
			this.buildingActiveNeedsTimestamps.Add(tick, buildingActiveNeedTimestamps);
			buildingActiveNeedTimestamps.Add(buildingActiveNeedTimestamp);
		}
	}
	/// <summary>
	/// Removes every entry for the building at that tick, not just the first one, and drops the
	/// bucket once it is empty.
	/// </summary>
	public void RemoveBuildingActiveNeedTimestamp(Building building, int tick) {

		List<BuildingActiveNeedTimestamp> buildingActiveNeedTimestamps;
		if(this.buildingActiveNeedsTimestamps.TryGetValue(tick, out buildingActiveNeedTimestamps)) {
			
			buildingActiveNeedTimestamps.RemoveAll(delegate(BuildingActiveNeedTimestamp _timestamp) {
				return _timestamp.building == building;
			});

			if(buildingActiveNeedTimestamps.Count == 0) {
				this.buildingActiveNeedsTimestamps.Remove(tick);
			}
		}
	}
	#endregion

	/// <summary>
	/// The corner heights are applied to the resolved layer first, and then secondary building
	/// entrances are rechecked against the new heights.
	/// </summary>
	public void SculptFloorTileLayer(FloorTileLayerHeightRef floorTileLayerHeightRef) {
		
		FloorTileLayer layer = floorTileLayerHeightRef.layerRef.GetLayer();
		layer.ConfirmUpperHeights(floorTileLayerHeightRef.cornerHeights, true);
		layer.RecheckForSecondaryBuildingEntrances();
	}


	#region Game Update
	/// <summary>
	/// Scheduling for the current tick logs an error but the entry is still added. Both the entry
	/// and a new bucket list come from ReusableData pools.
	/// </summary>
	public void MarkNextTimestamp(Entity entity, int tick, int action) {
		
		if(tick == gameTick) {
			Debug.LogError ("Noooooooooooooo, this shouldn't happen! [" + tick + "], entity:" + entity + ", action:" + action);
		}

		EntityActionTimestamp entityActionTimestamp = ReusableData.GetEntityActionTimestamp();
		entityActionTimestamp.entity = entity;
		entityActionTimestamp.action = action;
		
		List<EntityActionTimestamp> entityActionTimestamps;
		if(!entityActionTimestampDict.TryGetValue(tick, out entityActionTimestamps)) {
			entityActionTimestamps = ReusableData.GetEntityActionTimestampList();
			entityActionTimestampDict[tick] = entityActionTimestamps;
		}
		
		entityActionTimestamps.Add(entityActionTimestamp);
	}
	/// <summary>
	/// Removes every entry at that tick that matches both entity and action, and releases each one
	/// to its pool after taking it out of the list.
	/// </summary>
	public void RemoveNextTimestamp(Entity entity, int tick, int action) {
		
		List<EntityActionTimestamp> entityActionTimestamps;
		if(entityActionTimestampDict.TryGetValue(tick, out entityActionTimestamps)) {
			
			var count = entityActionTimestamps.Count;
			while(count --> 0) {
				
				EntityActionTimestamp entityActionTimestamp = entityActionTimestamps[count];
				if(entityActionTimestamp.entity == entity && entityActionTimestamp.action == action) {
					entityActionTimestamps.RemoveAt(count);
					entityActionTimestamp.Release();
				}		
			}
		}
	}



	public void MarkNextPlayerTimestamp(Player player, int tick, int action) {
		// The no-one player never receives timed actions.
		if(object.ReferenceEquals(player, Player.noone)) return;


		PlayerActionTimestamp playerActionTimestamp = ReusableData.GetPlayerActionTimestamp();
		playerActionTimestamp.player = player;
		playerActionTimestamp.action = action;


		List<PlayerActionTimestamp> playerActionTimestamps;
		if(!playerActionTimestampDict.TryGetValue(tick, out playerActionTimestamps)) {
			playerActionTimestamps = ReusableData.GetPlayerActionTimestampList();
			playerActionTimestampDict[tick] = playerActionTimestamps;
		}
		
		playerActionTimestamps.Add(playerActionTimestamp);
	}
	/// <summary>
	/// Scans every bucket, past and future, and stops at the first entry matching both player and
	/// action.
	/// </summary>
	public bool HasNextPlayerTimestamp(Player player, int action) {
		foreach(var kv in playerActionTimestampDict) {
			foreach(PlayerActionTimestamp playerActionTimestamp in kv.Value) {
				if(object.ReferenceEquals(playerActionTimestamp.player, player) && playerActionTimestamp.action == action) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The tickless removal only clears buckets after gameTick, so an entry at the current tick
	/// survives alongside the new one.
	/// </summary>
	public void ReplaceNextPlayerTimestamp(Player player, int tick, int action) {
		RemoveNextPlayerTimestamp(player, action);
		MarkNextPlayerTimestamp(player, tick, action);
	}
	public void RemoveNextPlayerTimestamp(Player player, int tick, int action) {
		
		List<PlayerActionTimestamp> playerActionTimestamps;
		if(playerActionTimestampDict.TryGetValue(tick, out playerActionTimestamps)) {
			
			var count = playerActionTimestamps.Count;
			while(count --> 0) {
				
				PlayerActionTimestamp playerActionTimestamp = playerActionTimestamps[count];
				if(playerActionTimestamp.player == player && playerActionTimestamp.action == action) {
					playerActionTimestamps.RemoveAt(count);
					playerActionTimestamp.Release();
				}		
			}
		}
	}



	/// <summary>
	/// Only buckets with keys greater than gameTick are searched; each matching entry is released
	/// and removed, walking backwards so indices stay valid.
	/// </summary>
	public void RemoveNextPlayerTimestamp(Player player, int action) {
		foreach(var kv in playerActionTimestampDict) {
			if(kv.Key > gameTick) {
				var count = kv.Value.Count;
				while(count --> 0) {
					if(object.ReferenceEquals(kv.Value[count].player, player) && kv.Value[count].action == action) {
                        kv.Value[count].Release();
						kv.Value.RemoveAt(count);
					}
				}
			}
		}
	}
	#endregion



	#region Region Functions
	/// <summary>
	/// Stores the pass/fail result on the scenario being edited.
	/// </summary>
	public void RefreshScenarioEditorMapVerification() {
		editorCurrentScenarioGame.isVerifiedPlayable = VerifyScenarioEditorMap();
	}
	/// <summary>
	/// Collects every problem rather than stopping at the first one. It checks start markers,
	/// playable player counts, title, thumbnail, victory conditions and the map features that goals
	/// depend on, and marks each mountain mine as valid or invalid. The error list is stored on the
	/// scenario, and the method returns true only when it is empty.
	/// </summary>
	public bool VerifyScenarioEditorMap() {

		List<ScenarioGameVerificationError> verificationErrors = new List<ScenarioGameVerificationError>();

		// Every player inside a team is counted, even if their start position has an error;
		// standalone players are counted only when isPlayer is set.
		int playerCount = 0;
		foreach(ScenarioTeam scenarioTeam in editorCurrentScenarioGame.scenarioData.teams) {
			foreach(ScenarioPlayer scenarioPlayer in scenarioTeam.players) {
				var startMarker = scenarioPlayer.GetStartMarker();

				if(scenarioPlayer.hqStartingLayerRef == null || startMarker == null) {
					verificationErrors.Add(new ScenarioGameVerificationError() {
						type = ScenarioGameVerificationError.Type.Unset_Starting_Player_Position,
						scenarioPlayer = scenarioPlayer,
					});
				}
				else if(
					!IsValidUtilityPosition(UtilityID.Scenario_Player_Start_Marker, startMarker.occupierData.mainBaseLayer, startMarker.occupierData.rotation)
					||
					!IsValidBuildingPosition(Player.mapEditor, startMarker.occupierData.mainBaseLayer, BuildingID.Colony_Ship, Age.LEVEL_1, startMarker.occupierData.rotation, false, 0, TerritoryOwnershipRequirementType.Any, false, ref ReusableData.tempValidityResult)
				) {
					verificationErrors.Add(new ScenarioGameVerificationError() {
						type = ScenarioGameVerificationError.Type.Invalid_Starting_Player_Position,
						scenarioPlayer = scenarioPlayer,
					});
				}

				++playerCount;
			}
		}

		foreach(ScenarioPlayer scenarioPlayer in editorCurrentScenarioGame.scenarioData.players) {
			if(scenarioPlayer.isPlayer) {
				++playerCount;
			}

			var startMarker = scenarioPlayer.GetStartMarker();

			if(scenarioPlayer.hqStartingLayerRef == null || startMarker == null) {
				verificationErrors.Add(new ScenarioGameVerificationError() {
					type = ScenarioGameVerificationError.Type.Unset_Starting_Player_Position,
					scenarioPlayer = scenarioPlayer,
				});
				// A player with no start marker skips the placement check, so it gets one error,
				// not two.
				continue;
			}
		
			if(
				!IsValidUtilityPosition(UtilityID.Scenario_Player_Start_Marker, startMarker.occupierData.mainBaseLayer, startMarker.occupierData.rotation)
				||
				!IsValidBuildingPosition(Player.mapEditor, startMarker.occupierData.mainBaseLayer, BuildingID.Colony_Ship, Age.LEVEL_1, startMarker.occupierData.rotation, false, 0, TerritoryOwnershipRequirementType.Any, false, ref ReusableData.tempValidityResult)
			) {
				verificationErrors.Add(new ScenarioGameVerificationError() {
					type = ScenarioGameVerificationError.Type.Invalid_Starting_Player_Position,
					scenarioPlayer = scenarioPlayer,
				});
				continue;
			}
		}

		if(playerCount == 0) {
			verificationErrors.Add(new ScenarioGameVerificationError() {
				type = ScenarioGameVerificationError.Type.No_Playable_Players,
			});
		}
		// This adds the same error type as the zero-player check, so a multiplayer scenario with
		// no players gets two entries.
		if(editorCurrentScenarioGame.scenarioData.isDesignedForMultiplayer && playerCount < 2) {
			verificationErrors.Add(new ScenarioGameVerificationError() {
				type = ScenarioGameVerificationError.Type.No_Playable_Players,
			});
		}


		if(string.IsNullOrEmpty(editorCurrentScenarioGame.title)) {
			verificationErrors.Add(new ScenarioGameVerificationError() {
				type = ScenarioGameVerificationError.Type.No_Title,
			});
		}
		if(editorCurrentScenarioGame.thumbnail == null || editorCurrentScenarioGame.thumbnail.width == 0) {
			verificationErrors.Add(new ScenarioGameVerificationError() {
				type = ScenarioGameVerificationError.Type.No_Thumbnail,
			});
		}

		// Example: a 12-month limit with no time-limit condition groups fails, and a 0-month limit
		// with no regular groups fails.
		if((editorCurrentScenarioGame.scenarioData.timeLimitInMonths > 0 && editorCurrentScenarioGame.scenarioData.timeLimitVictoryConditionGroups.Count == 0) ||
			editorCurrentScenarioGame.scenarioData.timeLimitInMonths == 0 && editorCurrentScenarioGame.scenarioData.victoryConditionGroups.Count == 0
		) {
			verificationErrors.Add(new ScenarioGameVerificationError() {
				type = ScenarioGameVerificationError.Type.No_Victory_Conditions,
			});
		}

		if(editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Domination)) {
			//see if there is more than one player, This can go checking teams as well

			if(editorCurrentScenarioGame.scenarioData.teams.Count > 0) { //Per Team
				// With teams defined, exactly one team means no enemies; without teams, fewer than
				// two standalone players does.
				if(editorCurrentScenarioGame.scenarioData.teams.Count == 1) {
					verificationErrors.Add(new ScenarioGameVerificationError() {
						type = ScenarioGameVerificationError.Type.Domination_No_Enemies,
					});
				}
			}
			else { //Per player
				if(editorCurrentScenarioGame.scenarioData.players.Count < 2) {
					verificationErrors.Add(new ScenarioGameVerificationError() {
						type = ScenarioGameVerificationError.Type.Domination_No_Enemies,
					});
				}
			}
		}
		
		if(
			editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Cash_Money_Balance) ||
			editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Most_Cash_Money)
		) {
			if(!editorCurrentScenarioGame.scenarioData.isMarketEnabled) {
				verificationErrors.Add(new ScenarioGameVerificationError() {
					type = ScenarioGameVerificationError.Type.Cash_Goal_No_Market,
				});
			}
		}
		if(
			editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Most_Victory_Points) ||
			editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Victory_Points)
		) {
			//check runestones

			int runestoneCount = 0;
			List<Flora> runestones;
			// Small and large runestones are added together; a victory-point goal needs at least
			// one of either.
			if(floraDict.TryGetValue(FloraID.Small_Runestone, out runestones)) {
				runestoneCount += runestones.Count;
			}
			if(floraDict.TryGetValue(FloraID.Large_Runestone, out runestones)) {
				runestoneCount += runestones.Count;
			}

			if(runestoneCount == 0) {
				verificationErrors.Add(new ScenarioGameVerificationError() {
					type = ScenarioGameVerificationError.Type.Victory_Point_Goal_No_Runestones,
				});
			}
		}
		if(editorCurrentScenarioGame.scenarioData.HasVictoryConditionType(ScenarioDifficulty.NORMAL, ScenarioVictoryID.Recover_Crashed_Colony_Ship)) {
			
			int crashedColonyShipCount = 0;
			List<Flora> crashedColonyShips;
			if(floraDict.TryGetValue(FloraID.Crashed_Colony_Ship, out crashedColonyShips)) {
				crashedColonyShipCount += crashedColonyShips.Count;
			}

			if(crashedColonyShipCount == 0) {
				verificationErrors.Add(new ScenarioGameVerificationError() {
					type = ScenarioGameVerificationError.Type.Recover_Crashed_Colony_Ship_Goal_No_Crashed_Colony_Ships,
				});
			}
		}



		//Mountain Mines have to be accessible by flying carrier

		foreach(var flora in floras) {
			if(flora.typeId == FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A) {

				var mountainNaturalResourceMine = flora as MountainNaturalResourceMine;

				var userHeightOffset = 0;
				var mountainEntranceRotation = mountainNaturalResourceMine.occupierData.rotation;


				// The entrance offset comes from the level-1 Shaft_Mine info, while placement
				// below is tested as a level-2 Shaft_Mine.
				var mountainEntranceTileOffset = BuildingID.Shaft_Mine.ToInfo().GetAgeCompInfo<BuildingProductionMountainMineDataInfo>(Age.LEVEL_1).entranceTileOffset;


				bool isValid = false;
				// Each value in flippedVals is tried in turn. The offset is optionally flipped,
				// rotated by the reverse of the mine's rotation, and added to the mine's base
				// coord. The validity result is reset before each test, water checks are bypassed,
				// and the first valid placement ends the search.
				foreach(bool isFlipped in ReusableData.flippedVals) {

					var offset = mountainEntranceTileOffset;
					if(isFlipped) offset = FloorIntVector2.Flip(offset);

					offset = FloorIntVector2.Rotate(offset, FloorIntVector2.Reverse(mountainEntranceRotation));
					
					var entranceCoord = mountainNaturalResourceMine.occupierData.mainBaseLayer.coord + offset;
					
					ReusableData.tempValidityResult.Reset();
					if(IsValidBuildingPosition(Player.mapEditor, floorData.GetLandLayer(entranceCoord), BuildingID.Shaft_Mine, Age.LEVEL_2, mountainEntranceRotation, isFlipped, userHeightOffset, TerritoryOwnershipRequirementType.Any, false, ref ReusableData.tempValidityResult, isBypassWaterChecks:true)) {
						isValid = true;
						break;
					}
				}
				if(!isValid) {
					verificationErrors.Add(new ScenarioGameVerificationError() {
						type = ScenarioGameVerificationError.Type.Unreachable_Mountain_Mines,
						entity = mountainNaturalResourceMine,
					});
				}

				// Runs on every verification, so a mine flagged as invalid earlier is cleared once
				// it becomes reachable.
				mountainNaturalResourceMine.SetInvalidity(!isValid);
			}
		}



		// The list is stored even when empty, replacing the errors from the previous run.
		editorCurrentScenarioGame.tempVerificationErrors = verificationErrors;
		return verificationErrors.Count == 0;
	}
	#endregion
}
