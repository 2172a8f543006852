/*
 * Tests the workshop manager's publish, unpublish, query, subscribe, vote and favourite flows
 * against a Steam folder and user chosen through environment variables. Each run uses one new
 * temporary root holding steam, scenario and mod folders, shared by all tests, and each test
 * starts as user 1 with the shared events list cleared. The static constructor subscribes once to
 * the manager's completion events and turns each into a text line in events, which tests compare
 * against. Scripts sent through HostRun call manager methods and then advance frames so
 * asynchronous results arrive before the assertions read the manager's caches or the saved files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class WorkshopTests
{
	/// <summary>
	/// A new GUID per run keeps this root apart from earlier runs.
	/// </summary>
	static readonly string root = Path.Combine(Path.GetTempPath(), "WorkshopTests" + Guid.NewGuid().ToString("N"));
	static readonly string scenarioDir = Path.Combine(root, "scenarios"), modDir = Path.Combine(root, "mods");
	/// <summary>
	/// Shared by every test and filled by the completion handlers; the instance constructor empties
	/// it before each test.
	/// </summary>
	static readonly List<string> events = new List<string>();
	static WorkshopManager W => WorkshopManager.Instance;

	/// <summary>
	/// A static constructor runs once, so each handler is subscribed once and each completion adds
	/// exactly one line.
	/// </summary>
	static WorkshopTests()
	{
		WorkshopManager.onScenarioPublishComplete += (file, game, id, result, legal) => events.Add($"map published {id} {result}");
		WorkshopManager.onScenarioUnpublishComplete += (file, game, id, result) => events.Add($"map unpublished {id} {result}");
		WorkshopManager.onModPublishComplete += (mod, id, result, legal) => events.Add($"mod published {id} {result}");
		WorkshopManager.onModUnpublishComplete += (mod, id, result) => events.Add($"mod unpublished {id} {result}");
		WorkshopManager.onInstallEvent += id => events.Add($"installed {id}");
		WorkshopManager.onQueryItemCompleted += id => events.Add($"queried {id}");
		WorkshopManager.onSceneratioRated += (id, up, down) => events.Add($"rated {id} {up} {down}");
		WorkshopManager.onPreviewImageLoaded += id => events.Add($"preview {id}");
	}

	// one workshop folder for the run (ids never repeat); each test starts as user 1
	public WorkshopTests()
	{
		// The code under test reads these variables when scripts run, so changing the user
		// variable during a test switches the acting user for the scripts that follow.
		Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(root, "steam"));
		Environment.SetEnvironmentVariable("SCENARIO_DIR", scenarioDir);
		Environment.SetEnvironmentVariable("MOD_DIR", modDir);
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "1");
		events.Clear();
	}

	static string Run(string script) => HostRun.Run(script);
	static string MapPath(string name) => Path.Combine(scenarioDir, name + ".scenario");
	/// <summary>
	/// The map reference as JSON holding only the path, the form PublishMap and UnpublishMap take
	/// in scripts.
	/// </summary>
	static string MapJson(string name) => "{\"path\":\"" + MapPath(name) + "\"}";
	/// <summary>
	/// Reads the scenario back from disk, so workshopPublishedFileId shows the id the manager wrote
	/// into the saved file.
	/// </summary>
	static ScenarioGame LoadMap(string name) => ScenarioManager.Instance.LoadScenarioGame(new ScenarioFile(MapPath(name)));

	static void WriteMap(string name, string title)
	{
		// Saves name.scenario with an 8 by 4 thumbnail and the Map tag; the preview test checks
		// the 8 pixel width.
		Run("call ScenarioManager WriteSave {\"filename\":\"" + name + "\",\"title\":\"" + title + "\",\"description\":\"d\",\"thumbnail\":{\"width\":8,\"height\":4},\"workshopTags\":[\"Map\"]}");
	}

	static ulong PublishMap(string name, string title)
	{
		WriteMap(name, title);
		// Three frames let the create and update results arrive before the saved id is read back.
		Run("call WorkshopManager PublishMap " + MapJson(name) + " 0 note\nframes 3");
		return LoadMap(name).workshopPublishedFileId;
	}

	static ulong PublishMod(string id)
	{
		// A mod is a folder under modDir holding MetaData.json with its title and one data file.
		Directory.CreateDirectory(Path.Combine(modDir, id));
		File.WriteAllText(Path.Combine(modDir, id, "MetaData.json"), "{\"title\":\"" + id + "\"}");
		File.WriteAllText(Path.Combine(modDir, id, "buildings.json"), "[]");
		Run("call WorkshopManager PublishMod {\"id\":\"" + id + "\",\"workshopTags\":[\"Mod\"]} 0 note\nframes 3");
		// The published id comes from PublishedFileId.txt, which the publish writes into the mod
		// folder.
		return ulong.Parse(File.ReadAllText(Path.Combine(modDir, id, "PublishedFileId.txt")).Trim());
	}

	static List<string> QueryAllTitles(string tags = "null")
	{
		// Queries page 1 of all items, filtered by the tags JSON when one is given; one frame lets
		// the results arrive before GetSearchResults reads them.
		Run("call WorkshopManager QueryAllItems 1 1 \"\" " + tags + " null\nframes 1");
		return W.GetSearchResults().Select(d => d.m_rgchTitle).ToList();
	}

	[Fact]
	public void PublishMapCreatesItemReportsProgressAndSavesId()
	{
		WriteMap("PubMap", "Pub Map");
		List<float> progress = new List<float>();
		IEnumerator Sample()
		{
			// Samples the publish progress once per frame for four frames, reading the id from
			// disk each time; the test expects one sample to be 1.
			for (int i = 0; i < 4; i++, progress.Add(W.GetPublishProgress(LoadMap("PubMap").workshopPublishedFileId))) { yield return null; }
		}
		CoreManager.instance.StartCoroutine(Sample());
		Run("call WorkshopManager PublishMap " + MapJson("PubMap") + " 0 note\nframes 4");

		ulong id = LoadMap("PubMap").workshopPublishedFileId;
		Assert.Contains(1f, progress);
		// Once done the item is no longer publishing, the OK event has fired and its title can be
		// found.
		Assert.False(W.IsPublishing(id));
		Assert.Contains($"map published {id} k_EResultOK", events);
		Assert.Contains("Pub Map", QueryAllTitles());
	}

	[Fact]
	public void PublishModWritesIdFileAndMissingFolderIsAnError()
	{
		ulong id = PublishMod("PubMod");
		Assert.Contains($"mod published {id} k_EResultOK", events);
		// Publishing copies the mod's files into the workshop save directory named after the mod.
		Assert.True(File.Exists(Path.Combine(ScenarioManager.Instance.GetWorkshopSaveDirectory("PubMod"), "buildings.json")));
		Assert.Contains("PubMod", QueryAllTitles("[\"Mod\"]"));

		// A missing mod folder prints an error and raises no event, so events still holds a single
		// mod publish.
		string output = Run("call WorkshopManager PublishMod {\"id\":\"NoSuchMod\"} 0 note\nframes 3");
		Assert.Contains("folder of mod NoSuchMod is missing", output);
		Assert.Single(events, e => e.StartsWith("mod published"));
	}

	[Fact]
	public void UnpublishMapAndModDeletesItemsAndResetsIds()
	{
		ulong mapId = PublishMap("UnpubMap", "Unpub Map");
		ulong modId = PublishMod("UnpubMod");
		Run("call WorkshopManager UnpublishMap " + MapJson("UnpubMap") + " " + mapId + "\nframes 1");
		// UnpublishMod takes the mod id and the published id as PublishedFileId_t JSON.
		Run("call WorkshopManager UnpublishMod {\"id\":\"UnpubMod\"} {\"m_PublishedFileId\":" + modId + "}\nframes 1");

		Assert.Contains($"map unpublished {mapId} k_EResultOK", events);
		Assert.Contains($"mod unpublished {modId} k_EResultOK", events);
		// Afterwards the map's saved id is 0, the mod's id file is gone and neither title is
		// listed.
		Assert.Equal(0ul, LoadMap("UnpubMap").workshopPublishedFileId);
		Assert.False(File.Exists(Path.Combine(modDir, "UnpubMod", "PublishedFileId.txt")));
		Assert.Empty(QueryAllTitles().Intersect(new[] { "Unpub Map", "UnpubMod" }));
	}

	[Fact]
	public void QueriesCacheDetailsMetadataChildrenAndPreviews()
	{
		ulong modId = PublishMod("QueryMod");
		Run($"call WorkshopManager SubscribeItem {modId}\nframes 1\ncall WorkshopManager StartDownload {modId}\nframes 1");
		WriteMap("QueryMap", "Query Map");
		ScenarioGame game = LoadMap("QueryMap");
		// The map is saved with the mod as a required mod before publishing, so the item gets the
		// mod as its child and the id appears in its metadata.
		game.scenarioData.requiredModIds.Add("Workshop_" + modId);
		ScenarioManager.Instance.WriteSave(game);
		Run("call WorkshopManager PublishMap " + MapJson("QueryMap") + " 0 note\nframes 3");
		ulong mapId = LoadMap("QueryMap").workshopPublishedFileId;

		// QueryItem fills the details, metadata, children and preview caches; three frames let the
		// preview load.
		Run($"call WorkshopManager QueryItem {mapId}\nframes 3");
		Assert.True(W.TryGetDetails(mapId, out SteamUGCDetails_t details) && details.m_rgchTitle == "Query Map");
		Assert.Contains("\"requiredModIds\":[\"Workshop_" + modId + "\"]", W.GetMetadata(mapId));
		Assert.True(W.TryGetChildren(mapId, out List<ulong> children) && children.SequenceEqual(new[] { modId }));
		Assert.Contains($"preview {mapId}", events);
		Assert.True(W.TryGetPreviewImage(new PublishedFileId_t(mapId), out Texture2D preview) && preview.width == 8);

		Run($"call WorkshopManager QueryItemPreview {{\"m_PublishedFileId\":{modId}}}\nframes 3");
		Assert.Contains($"preview {modId}", events);

		List<string> maps = QueryAllTitles("[\"Map\"]");
		// The Map tag filter leaves out the mod.
		Assert.True(maps.Contains("Query Map") && !maps.Contains("QueryMod"));

		// User 1's published items matching Query are both items; as user 2 the same published
		// list is empty.
		Run("call WorkshopManager QueryCreatorItems k_EUserUGCList_Published 3 {\"m_SteamID\":" + SteamUser.GetSteamID().m_SteamID + "} 1 Query null null\nframes 1");
		Assert.Equal(new[] { "Query Map", "QueryMod" }, W.GetSearchResults().Select(d => d.m_rgchTitle).OrderBy(t => t));
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "2");
		Run("call WorkshopManager QueryUserListType k_EUserUGCList_Published 1 null null\nframes 1");
		Assert.Empty(W.GetSearchResults());
	}

	[Fact]
	public void SecondUserSubscribesDownloadsAndSeesUpdates()
	{
		ulong id = PublishMap("SubMap", "Sub Map");
		// From here the scripts act as user 2, who did not publish the map.
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "2");
		Run($"call WorkshopManager SubscribeItem {id}\nframes 1");
		Assert.Equal(EItemState.k_EItemStateSubscribed, W.GetItemState(id));
		Run($"call WorkshopManager StartDownload {id}\nframes 1");

		// After one download frame the item reports full progress and an install event, its
		// scenario file is in the item folder and ScenarioManager lists it as a workshop scenario.
		Assert.Equal(1f, W.CheckDownloadProgress(id));
		Assert.Contains($"installed {id}", events);
		Assert.True(File.Exists(Path.Combine(W.GetWorkshopFolder(id), "SubMap.scenario")));
		Assert.Contains(W.GetInstalledSubscribedItemDirectories(), f => f.publishedFileId == id);
		Assert.Contains(ScenarioManager.Instance.scenarioFiles[ScenarioGame.Type.Workshop], f => f.path.EndsWith("SubMap.scenario"));

		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "1");
		// User 1 publishes again; as user 2 the installed copy then needs an update, and
		// unsubscribing drops it from the installed items.
		Run("call WorkshopManager PublishMap " + MapJson("SubMap") + " 0 again\nframes 2");
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "2");
		Assert.True(W.DoesItemNeedUpdate(id));
		Run($"call WorkshopManager UnsubscribeItem {id}\nframes 1");
		Assert.DoesNotContain(W.GetInstalledSubscribedItemDirectories(), f => f.publishedFileId == id);
	}

	[Fact]
	public void VotesAndFavourites()
	{
		ulong id = PublishMap("VoteMap", "Vote Map");
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "2");
		// User 2 votes up and reads the vote back, giving the rated event with True for up and
		// False for down; after the new query the single up vote rates 5.
		Run($"call WorkshopManager SetUserItemVote {id} true\nframes 1\ncall WorkshopManager GetUserItemVote {id}\ncall WorkshopManager QueryItem {id}\nframes 1");
		Assert.Contains($"rated {id} True False", events);
		Assert.Equal(5f, WorkshopManager.GetVoteRating(W.GetDetails(id)));

		Run($"call WorkshopManager SetFavourited {id} true\nframes 3");
		// Favourites are per user: user 1 sees the item as not favourited, and user 2 reloads
		// favourites before removing it.
		Assert.True(W.IsFavourited(id));
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "1");
		Run("call WorkshopManager QueryFavourites\nframes 1");
		Assert.False(W.IsFavourited(id));
		Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "2");
		Run($"call WorkshopManager QueryFavourites\nframes 1\ncall WorkshopManager SetFavourited {id} false\nframes 3");
		Assert.False(W.IsFavourited(id));
	}

	[Fact]
	public void CreateItemResultGoesToLastQueuedPublish()
	{
		WriteMap("FirstMap", "First Map");
		WriteMap("LastMap", "Last Map");
		// Both publishes are queued before any frame runs; the single create result goes to the
		// last one, so only LastMap gets an id and only one event fires.
		Run("call WorkshopManager PublishMap " + MapJson("FirstMap") + " 0 a\ncall WorkshopManager PublishMap " + MapJson("LastMap") + " 0 b\nframes 3");

		Assert.Equal(0ul, LoadMap("FirstMap").workshopPublishedFileId);
		ulong id = LoadMap("LastMap").workshopPublishedFileId;
		Assert.NotEqual(0ul, id);
		Assert.Equal(new[] { $"map published {id} k_EResultOK" }, events);
	}

	[Fact]
	public void RefusedItemCreationEndsThePublishWithoutAnId()
	{
		// Steam answers the create call with a refusal.
		void Refuse() => ((CallResult<CreateItemResult_t>)typeof(WorkshopManager).GetField("OnCreateItemResultCallResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(W)).Set(CallbackDispatcher.QueueCallResult(new CreateItemResult_t { m_eResult = EResult.k_EResultAccessDenied }));
		WriteMap("DeniedMap", "Denied Map");
		Run("call WorkshopManager PublishMap " + MapJson("DeniedMap") + " 0 note");
		// Reflection sets the manager's private create call result to an access-denied answer
		// before a frame lets any other result arrive.
		Refuse();
		Directory.CreateDirectory(Path.Combine(modDir, "DeniedMod"));
		File.WriteAllText(Path.Combine(modDir, "DeniedMod", "MetaData.json"), "{\"title\":\"DeniedMod\"}");
		// The mod publish starts one frame later, after the map publish has ended, and is refused
		// the same way.
		string output = Run("frames 1\ncall WorkshopManager PublishMod {\"id\":\"DeniedMod\"} 0 note");
		Refuse();
		output += Run("frames 3");

		// Both publishes end with id 0 and the refusal, nothing is left publishing, no item update
		// starts and no id file is written.
		Assert.Equal(new[] { "map published 0 k_EResultAccessDenied", "mod published 0 k_EResultAccessDenied" }, events);
		Assert.False(W.IsAnyPublishing());
		Assert.DoesNotContain("StartItemUpdate", output);
		Assert.False(File.Exists(Path.Combine(modDir, "DeniedMod", "PublishedFileId.txt")));
	}

	[Fact]
	public void SecondPublishUpdatesInsteadOfCreating()
	{
		ulong id = PublishMap("AgainMap", "Again Map");
		ScenarioGame game = LoadMap("AgainMap");
		game.title = "Again Map 2";
		ScenarioManager.Instance.WriteSave(game);
		// The map already has an id, so publishing again updates that item: the id stays the same
		// and the new title replaces the old one.
		Run("call WorkshopManager PublishMap " + MapJson("AgainMap") + " 0 update\nframes 2");

		Assert.Equal(id, LoadMap("AgainMap").workshopPublishedFileId);
		List<string> titles = QueryAllTitles();
		Assert.True(titles.Contains("Again Map 2") && !titles.Contains("Again Map"));
	}

	[Fact]
	public void QueryIssuedWhileAnotherRunsIsQueuedAndRunsNext()
	{
		ulong first = PublishMap("QueueMapA", "Queue A");
		ulong second = PublishMap("QueueMapB", "Queue B");
		// The second query is issued while the first runs; it waits and completes after it, so the
		// events appear in issue order.
		Run($"call WorkshopManager QueryItem {first}\ncall WorkshopManager QueryItem {second}\nframes 4");

		Assert.Equal(new[] { $"queried {first}", $"queried {second}" }, events.Where(e => e.StartsWith("queried")));
		Assert.Equal("Queue B", W.GetDetails(second).m_rgchTitle);
	}

	[Fact]
	public void UnpublishOfUnknownIdLeavesListsUnchanged()
	{
		ulong id = PublishMap("KeepMap", "Keep Map");
		List<string> before = QueryAllTitles();
		// Unpublishing id 999999 reports FileNotFound and leaves the saved id and the listing
		// unchanged.
		Run("call WorkshopManager UnpublishMap " + MapJson("KeepMap") + " 999999\nframes 1");

		Assert.Contains("map unpublished 999999 k_EResultFileNotFound", events);
		Assert.Equal(id, LoadMap("KeepMap").workshopPublishedFileId);
		Assert.Equal(before, QueryAllTitles());
	}
}
