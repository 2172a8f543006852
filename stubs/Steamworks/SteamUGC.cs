// Stand-in for the Steamworks.NET SteamUGC (Steam client API): the workshop calls (create, update, query, subscribe, vote), answered from the local workshop folder (WorkshopStore).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	/// <summary>
	/// The workshop. A call that completes later returns a SteamAPICall_t whose result is queued with
	/// CallbackDispatcher.QueueCallResult and arrives on the next SteamAPI.RunCallbacks(); installs and
	/// downloads are broadcast with CallbackDispatcher.QueueCallback.
	/// </summary>
	public static class SteamUGC
	{
		const int resultsPerPage = 50;

		/// <summary>An item update being built (null = unchanged) and, once submitted, its upload progress.</summary>
		class ItemUpdate
		{
			public ulong itemId;
			public string title, description, metadata, contentFolder, previewFile;
			public ERemoteStoragePublishedFileVisibility? visibility;
			public List<string> tags;
			public ulong bytesProcessed, bytesTotal;
		}

		class Query
		{
			public PublishedFileId_t[] ids;
			public EUserUGCList? listType;
			public uint account;
			public EUserUGCListSortOrder sortOrder;
			public EUGCQuery queryType;
			public AppId_t consumerAppId;
			public uint page;
			public string searchText;
			public List<string> requiredTags = new List<string>(), excludedTags = new List<string>();
			public bool matchAnyTag, returnMetadata, returnChildren, returnLongDescription;
			public List<(SteamUGCDetails_t details, WorkshopItem item)> results;
		}

		static ulong lastHandle;
		static readonly Dictionary<ulong, ItemUpdate> updates = new Dictionary<ulong, ItemUpdate>();
		static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();

		#region Items

		/// <summary>
		/// Unlike Steam, the item is written to the store before its call result is delivered.
		/// eFileType is ignored, so every item reads back as a community file.
		/// </summary>
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			uint now = WorkshopStore.Now;
			WorkshopItem item = new WorkshopItem { id = WorkshopStore.NextId(), owner = WorkshopStore.ToSteamId(WorkshopStore.CurrentAccount), appId = nConsumerAppId.m_AppId, timeCreated = now, timeUpdated = now };
			WorkshopStore.Save(item);
			return CallbackDispatcher.QueueCallResult(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(item.id) });
		}

		/// <summary>
		/// The app id is ignored, and the item is neither looked up nor checked for ownership here.
		/// A bad id only shows up later as FileNotFound or AccessDenied from SubmitItemUpdate.
		/// </summary>
		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			updates[++lastHandle] = new ItemUpdate { itemId = nPublishedFileID.m_PublishedFileId };
			return new UGCUpdateHandle_t(lastHandle);
		}

		static bool Change(UGCUpdateHandle_t handle, Action<ItemUpdate> change)
		{
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out ItemUpdate update)) { return false; }
			change(update);
			return true;
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return Change(handle, u => u.title = pchTitle ?? ""); }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return Change(handle, u => u.description = pchDescription ?? ""); }
		public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) { return Change(handle, u => u.metadata = pchMetaData ?? ""); }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return Change(handle, u => u.contentFolder = pszContentFolder); }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return Change(handle, u => u.previewFile = pszPreviewFile); }
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return Change(handle, u => u.visibility = eVisibility); }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return Change(updateHandle, u => u.tags = pTags.ToList()); }

		/// <summary>Uploads the update: the item (owned by the user) takes the set fields, a copy of the content folder and the preview file.</summary>
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			// pchChangeNote is dropped, whereas Steam keeps the change note with the item. The
			// files are copied right here, synchronously, so the upload is complete by the time
			// the call result is delivered.
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out ItemUpdate update))
			{
				return CallbackDispatcher.QueueCallResult(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultInvalidParam });
			}
			WorkshopItem item = WorkshopStore.Load(update.itemId);
			EResult result = OwnedResult(item);
			if (result == EResult.k_EResultOK && ((update.contentFolder != null && !Directory.Exists(update.contentFolder)) || (update.previewFile != null && !File.Exists(update.previewFile))))
			{
				result = EResult.k_EResultFileNotFound;
			}
			if (result == EResult.k_EResultOK)
			{
				item.title = update.title ?? item.title;
				item.description = update.description ?? item.description;
				item.metadata = update.metadata ?? item.metadata;
				item.visibility = update.visibility ?? item.visibility;
				item.tags = update.tags ?? item.tags;
				ulong bytes = 0;
				if (update.contentFolder != null)
				{
					bytes += WorkshopStore.CopyDirectory(update.contentFolder, WorkshopStore.ContentDirectory(item.id));
				}
				if (update.previewFile != null)
				{
					if (item.previewFile != null) { File.Delete(Path.Combine(WorkshopStore.ItemDirectory(item.id), item.previewFile)); }
					item.previewFile = "preview" + Path.GetExtension(update.previewFile);
					File.Copy(update.previewFile, Path.Combine(WorkshopStore.ItemDirectory(item.id), item.previewFile), true);
					bytes += (ulong)new FileInfo(update.previewFile).Length;
				}
				item.revision++;
				item.timeUpdated = WorkshopStore.Now;
				WorkshopStore.Save(item);
				update.bytesProcessed = update.bytesTotal = bytes;
			}
			return CallbackDispatcher.QueueCallResult(new SubmitItemUpdateResult_t { m_eResult = result, m_nPublishedFileId = new PublishedFileId_t(update.itemId) });
		}

		/// <summary>
		/// Steamworks.NET's GetItemUpdateProgress returns an EItemUpdateStatus; this stub returns
		/// nothing. After a successful submit both counts equal the bytes copied: a 2000-byte
		/// folder plus a 500-byte preview gives 2500 of 2500.
		/// </summary>
		public static void GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
		{
			updates.TryGetValue(handle.m_UGCUpdateHandle, out ItemUpdate update);
			punBytesProcessed = update?.bytesProcessed ?? 0;
			punBytesTotal = update?.bytesTotal ?? 0;
		}

		public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
		{
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			EResult result = OwnedResult(item);
			if (result == EResult.k_EResultOK)
			{
				WorkshopStore.Delete(item.id);
				foreach (WorkshopItem parent in WorkshopStore.All().Where(other => other.children.Remove(item.id)))
				{
					WorkshopStore.Save(parent);
				}
			}
			return CallbackDispatcher.QueueCallResult(new DeleteItemResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
		}

		public static SteamAPICall_t AddDependency(PublishedFileId_t nParentPublishedFileID, PublishedFileId_t nChildPublishedFileID)
		{
			WorkshopItem item = WorkshopStore.Load(nParentPublishedFileID.m_PublishedFileId);
			EResult result = WorkshopStore.Load(nChildPublishedFileID.m_PublishedFileId) == null ? EResult.k_EResultFileNotFound : OwnedResult(item);
			if (result == EResult.k_EResultOK && !item.children.Contains(nChildPublishedFileID.m_PublishedFileId))
			{
				item.children.Add(nChildPublishedFileID.m_PublishedFileId);
				WorkshopStore.Save(item);
			}
			return CallbackDispatcher.QueueCallResult(new AddUGCDependencyResult_t { m_eResult = result, m_nPublishedFileId = nParentPublishedFileID, m_nChildPublishedFileId = nChildPublishedFileID });
		}

		public static SteamAPICall_t AddAppDependency(PublishedFileId_t nPublishedFileID, AppId_t nAppID)
		{
			EResult result = ChangeAppDependency(nPublishedFileID, item => { if (!item.appDependencies.Contains(nAppID.m_AppId)) { item.appDependencies.Add(nAppID.m_AppId); } });
			return CallbackDispatcher.QueueCallResult(new AddAppDependencyResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID, m_nAppID = nAppID });
		}

		public static SteamAPICall_t RemoveAppDependency(PublishedFileId_t nPublishedFileID, AppId_t nAppID)
		{
			EResult result = ChangeAppDependency(nPublishedFileID, item => item.appDependencies.Remove(nAppID.m_AppId));
			return CallbackDispatcher.QueueCallResult(new RemoveAppDependencyResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID, m_nAppID = nAppID });
		}

		static EResult ChangeAppDependency(PublishedFileId_t id, Action<WorkshopItem> change)
		{
			WorkshopItem item = WorkshopStore.Load(id.m_PublishedFileId);
			EResult result = OwnedResult(item);
			if (result == EResult.k_EResultOK)
			{
				change(item);
				WorkshopStore.Save(item);
			}
			return result;
		}

		/// <summary>OK when the item exists and the signed-in user owns it.</summary>
		static EResult OwnedResult(WorkshopItem item)
		{
			if (item == null) { return EResult.k_EResultFileNotFound; }
			return item.owner == WorkshopStore.ToSteamId(WorkshopStore.CurrentAccount) ? EResult.k_EResultOK : EResult.k_EResultAccessDenied;
		}

		#endregion

		#region Queries

		static UGCQueryHandle_t NewQuery(Query query)
		{
			queries[++lastHandle] = query;
			return new UGCQueryHandle_t(lastHandle);
		}

		static bool ChangeQuery(UGCQueryHandle_t handle, Action<Query> change)
		{
			if (!queries.TryGetValue(handle.m_UGCQueryHandle, out Query query)) { return false; }
			change(query);
			return true;
		}

		public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
		{
			return NewQuery(new Query { ids = pvecPublishedFileID.Take((int)unNumPublishedFileIDs).ToArray() });
		}

		/// <summary>
		/// eMatchingUGCType and nCreatorAppID are ignored here, though Steam filters on both; only
		/// the consumer app id selects items.
		/// </summary>
		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			if (unPage < 1) { return UGCQueryHandle_t.Invalid; }
			return NewQuery(new Query { listType = eListType, account = unAccountID.m_AccountID, sortOrder = eSortOrder, consumerAppId = nConsumerAppID, page = unPage });
		}

		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			if (unPage < 1) { return UGCQueryHandle_t.Invalid; }
			return NewQuery(new Query { queryType = eQueryType, consumerAppId = nConsumerAppID, page = unPage });
		}

		public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText) { return ChangeQuery(handle, q => q.searchText = pSearchText); }
		public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName) { return ChangeQuery(handle, q => q.requiredTags.Add(pTagName)); }
		public static bool AddExcludedTag(UGCQueryHandle_t handle, string pTagName) { return ChangeQuery(handle, q => q.excludedTags.Add(pTagName)); }
		public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag) { return ChangeQuery(handle, q => q.matchAnyTag = bMatchAnyTag); }
		public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata) { return ChangeQuery(handle, q => q.returnMetadata = bReturnMetadata); }
		public static bool SetReturnChildren(UGCQueryHandle_t handle, bool bReturnChildren) { return ChangeQuery(handle, q => q.returnChildren = bReturnChildren); }
		public static bool SetReturnLongDescription(UGCQueryHandle_t handle, bool bReturnLongDescription) { return ChangeQuery(handle, q => q.returnLongDescription = bReturnLongDescription); }
		/// <summary>The stand-in keeps no cache: every query reads the store.</summary>
		public static bool SetAllowCachedResponse(UGCQueryHandle_t handle, uint unMaxAgeSeconds) { return ChangeQuery(handle, q => { }); }

		/// <summary>Runs the query on the store now; the counts arrive on the next RunCallbacks and the items are read from the handle.</summary>
		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			if (!queries.TryGetValue(handle.m_UGCQueryHandle, out Query query))
			{
				return CallbackDispatcher.QueueCallResult(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultInvalidParam });
			}
			uint total;
			if (query.ids != null)
			{
				query.results = query.ids.Select(id => (id.m_PublishedFileId, item: WorkshopStore.Load(id.m_PublishedFileId))).Select(x => (ToDetails(x.m_PublishedFileId, x.item, query.returnLongDescription), x.item)).ToList();
				total = (uint)query.results.Count;
			}
			else
			{
				List<WorkshopItem> items = Match(query);
				total = (uint)items.Count;
				query.results = items.Skip((int)(query.page - 1) * resultsPerPage).Take(resultsPerPage).Select(item => (ToDetails(item.id, item, query.returnLongDescription), item)).ToList();
			}
			return CallbackDispatcher.QueueCallResult(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)query.results.Count, m_unTotalMatchingResults = total });
		}

		/// <summary>The items of a list or all-items query the signed-in user may see, filtered by tags and search text, in the query's order.</summary>
		static List<WorkshopItem> Match(Query query)
		{
			uint me = WorkshopStore.CurrentAccount;
			IEnumerable<WorkshopItem> items = WorkshopStore.All().Where(item => item.appId == query.consumerAppId.m_AppId
				&& (item.visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic || (query.listType.HasValue && (uint)item.owner == me)));
			if (query.listType.HasValue)
			{
				uint account = query.account;
				switch (query.listType.Value)
				{
					case EUserUGCList.k_EUserUGCList_Published: items = items.Where(item => (uint)item.owner == account); break;
					case EUserUGCList.k_EUserUGCList_VotedOn: items = items.Where(item => item.votes.ContainsKey(account)); break;
					case EUserUGCList.k_EUserUGCList_VotedUp: items = items.Where(item => item.votes.TryGetValue(account, out bool up) && up); break;
					case EUserUGCList.k_EUserUGCList_VotedDown: items = items.Where(item => item.votes.TryGetValue(account, out bool up) && !up); break;
					case EUserUGCList.k_EUserUGCList_Favorited: items = items.Where(item => item.favourites.Contains(account)); break;
					case EUserUGCList.k_EUserUGCList_Subscribed: items = items.Where(item => item.subscribers.Contains(account)); break;
					default: items = Enumerable.Empty<WorkshopItem>(); break;
				}
			}
			if (query.requiredTags.Count > 0)
			{
				items = items.Where(item => query.matchAnyTag ? query.requiredTags.Any(tag => HasTag(item, tag)) : query.requiredTags.All(tag => HasTag(item, tag)));
			}
			items = items.Where(item => !query.excludedTags.Any(tag => HasTag(item, tag)));
			if (!string.IsNullOrEmpty(query.searchText))
			{
				items = items.Where(item => item.title.Contains(query.searchText, StringComparison.OrdinalIgnoreCase) || item.description.Contains(query.searchText, StringComparison.OrdinalIgnoreCase));
			}
			// Only LastUpdatedDesc is honoured for user lists. SubscriptionDateDesc, which Steam
			// orders by when the user subscribed, falls through to highest id first.
			if (query.listType.HasValue && query.sortOrder == EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc)
			{
				return items.OrderByDescending(item => item.timeUpdated).ThenByDescending(item => item.id).ToList();
			}
			if (!query.listType.HasValue && query.queryType == EUGCQuery.k_EUGCQuery_RankedByVote)
			{
				return items.OrderByDescending(item => item.votes.Count(vote => vote.Value) - item.votes.Count(vote => !vote.Value)).ThenByDescending(item => item.id).ToList();
			}
			// Any other EUGCQuery value is ranked here by id, highest first, rather than by what
			// that Steam query type means.
			return items.OrderByDescending(item => item.id).ToList();
		}

		static bool HasTag(WorkshopItem item, string tag)
		{
			return item.tags.Contains(tag, StringComparer.OrdinalIgnoreCase);
		}

		static WorkshopItem GetResult(UGCQueryHandle_t handle, uint index, out Query query)
		{
			if (!queries.TryGetValue(handle.m_UGCQueryHandle, out query) || query.results == null || index >= query.results.Count) { return null; }
			return query.results[(int)index].item;
		}

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			GetResult(handle, index, out Query query);
			bool found = query?.results != null && index < query.results.Count;
			pDetails = found ? query.results[(int)index].details : new SteamUGCDetails_t();
			return found;
		}

		/// <summary>The item's details as a query sends them (taken when the query is sent).</summary>
		static SteamUGCDetails_t ToDetails(ulong id, WorkshopItem item, bool longDescription)
		{
			SteamUGCDetails_t details = new SteamUGCDetails_t { m_nPublishedFileId = new PublishedFileId_t(id), m_eResult = EResult.k_EResultFileNotFound };
			if (item == null) { return details; }
			uint votesUp = (uint)item.votes.Count(vote => vote.Value);
			details.m_eResult = EResult.k_EResultOK;
			details.m_eFileType = EWorkshopFileType.k_EWorkshopFileTypeCommunity;
			details.m_nCreatorAppID = details.m_nConsumerAppID = new AppId_t(item.appId);
			details.m_rgchTitle = item.title;
			details.m_rgchDescription = longDescription || item.description.Length <= 255 ? item.description : item.description.Substring(0, 255);
			details.m_ulSteamIDOwner = item.owner;
			details.m_rtimeCreated = item.timeCreated;
			details.m_rtimeUpdated = item.timeUpdated;
			details.m_eVisibility = item.visibility;
			details.m_rgchTags = string.Join(",", item.tags);
			details.m_hFile = new UGCHandle_t(item.id);
			details.m_hPreviewFile = new UGCHandle_t(item.previewFile != null ? item.id : 0);
			details.m_pchFileName = "";
			details.m_nFileSize = (int)WorkshopStore.DirectorySize(WorkshopStore.ContentDirectory(item.id));
			details.m_nPreviewFileSize = item.previewFile != null ? (int)new FileInfo(Path.Combine(WorkshopStore.ItemDirectory(item.id), item.previewFile)).Length : 0;
			details.m_rgchURL = "";
			details.m_unVotesUp = votesUp;
			details.m_unVotesDown = (uint)item.votes.Count - votesUp;
			details.m_flScore = item.votes.Count == 0 ? 0f : (float)votesUp / item.votes.Count;
			details.m_unNumChildren = (uint)item.children.Count;
			return details;
		}

		/// <summary>
		/// cchMetadatasize is ignored, so the whole metadata string comes back, where
		/// Steamworks.NET cuts it to the buffer size. A failed call yields "" here, where
		/// Steamworks.NET gives null.
		/// </summary>
		public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
		{
			WorkshopItem item = GetResult(handle, index, out Query query);
			pchMetadata = item != null && query.returnMetadata ? item.metadata : "";
			return item != null;
		}

		/// <summary>A file:// URL of the item's preview file.</summary>
		public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
		{
			// cchURLSize is ignored. An item without a preview gives "" and false.
			WorkshopItem item = GetResult(handle, index, out _);
			pchURL = item?.previewFile != null ? new Uri(Path.Combine(WorkshopStore.ItemDirectory(item.id), item.previewFile)).AbsoluteUri : "";
			return pchURL != "";
		}

		public static bool GetQueryUGCChildren(UGCQueryHandle_t handle, uint index, PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			WorkshopItem item = GetResult(handle, index, out Query query);
			if (item == null || !query.returnChildren) { return false; }
			for (int i = 0; i < item.children.Count && i < cMaxEntries && i < pvecPublishedFileID.Length; i++)
			{
				pvecPublishedFileID[i] = new PublishedFileId_t(item.children[i]);
			}
			return true;
		}

		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
		{
			return queries.Remove(handle.m_UGCQueryHandle);
		}

		#endregion

		#region Subscriptions and installs

		static SteamAPICall_t ChangeItem(PublishedFileId_t id, Action<WorkshopItem> change, Func<EResult, object> result)
		{
			WorkshopItem item = WorkshopStore.Load(id.m_PublishedFileId);
			if (item != null)
			{
				change(item);
				WorkshopStore.Save(item);
			}
			return CallbackDispatcher.QueueCallResult(result(item != null ? EResult.k_EResultOK : EResult.k_EResultFileNotFound));
		}

		/// <summary>
		/// Only records the subscriber. Unlike Steam, which goes on to download and install a
		/// subscribed item by itself, nothing is copied until DownloadItem is called.
		/// </summary>
		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			uint me = WorkshopStore.CurrentAccount;
			return ChangeItem(nPublishedFileID, item => { if (!item.subscribers.Contains(me)) { item.subscribers.Add(me); } },
				result => new RemoteStorageSubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
		}

		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			uint me = WorkshopStore.CurrentAccount;
			return ChangeItem(nPublishedFileID, item => item.subscribers.Remove(me),
				result => new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
		}

		public static uint GetNumSubscribedItems()
		{
			return (uint)SubscribedIds().Count;
		}

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			List<ulong> ids = SubscribedIds();
			uint count = (uint)Math.Min(ids.Count, Math.Min(cMaxEntries, pvecPublishedFileID.Length));
			for (int i = 0; i < count; i++)
			{
				pvecPublishedFileID[i] = new PublishedFileId_t(ids[i]);
			}
			return count;
		}

		static List<ulong> SubscribedIds()
		{
			uint me = WorkshopStore.CurrentAccount;
			return WorkshopStore.All().Where(item => item.subscribers.Contains(me)).Select(item => item.id).OrderBy(id => id).ToList();
		}

		/// <summary>Copies the item's content into the user's install folder; the download and install are broadcast on the next RunCallbacks.</summary>
		public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
		{
			// bHighPriority is ignored, and the copy finishes before this returns, so GetItemState
			// never reports Steam's Downloading or DownloadPending flags.
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			if (item == null) { return false; }
			uint me = WorkshopStore.CurrentAccount;
			WorkshopStore.CopyDirectory(WorkshopStore.ContentDirectory(item.id), WorkshopStore.InstallDirectory(me, item.id));
			item.installedRevisions[me] = item.revision;
			WorkshopStore.Save(item);
			CallbackDispatcher.QueueCallback(new DownloadItemResult_t { m_unAppID = new AppId_t(item.appId), m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultOK });
			CallbackDispatcher.QueueCallback(new ItemInstalled_t { m_unAppID = new AppId_t(item.appId), m_nPublishedFileId = nPublishedFileID });
			return true;
		}

		public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
		{
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			punBytesTotal = item != null ? WorkshopStore.DirectorySize(WorkshopStore.ContentDirectory(item.id)) : 0;
			punBytesDownloaded = item != null && IsInstalled(item) && (GetItemState(nPublishedFileID) & (uint)EItemState.k_EItemStateNeedsUpdate) == 0 ? punBytesTotal : 0;
			return item != null;
		}

		/// <summary>
		/// cchFolderSize is ignored; the full path is returned.
		/// </summary>
		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			pchFolder = "";
			punSizeOnDisk = 0;
			punTimeStamp = 0;
			if (item == null || !IsInstalled(item)) { return false; }
			pchFolder = WorkshopStore.InstallDirectory(WorkshopStore.CurrentAccount, item.id);
			punSizeOnDisk = WorkshopStore.DirectorySize(pchFolder);
			punTimeStamp = (uint)new DateTimeOffset(Directory.GetLastWriteTimeUtc(pchFolder)).ToUnixTimeSeconds();
			return true;
		}

		public static uint GetItemState(PublishedFileId_t nPublishedFileID)
		{
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			if (item == null) { return 0; }
			uint me = WorkshopStore.CurrentAccount;
			EItemState state = item.subscribers.Contains(me) ? EItemState.k_EItemStateSubscribed : EItemState.k_EItemStateNone;
			if (IsInstalled(item))
			{
				state |= EItemState.k_EItemStateInstalled;
				if (item.installedRevisions[me] < item.revision) { state |= EItemState.k_EItemStateNeedsUpdate; }
			}
			return (uint)state;
		}

		static bool IsInstalled(WorkshopItem item)
		{
			uint me = WorkshopStore.CurrentAccount;
			return item.installedRevisions.ContainsKey(me) && Directory.Exists(WorkshopStore.InstallDirectory(me, item.id));
		}

		#endregion

		#region Votes and favourites

		public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
		{
			uint me = WorkshopStore.CurrentAccount;
			return ChangeItem(nPublishedFileID, item => item.votes[me] = bVoteUp,
				result => new SetUserItemVoteResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = result, m_bVoteUp = bVoteUp });
		}

		public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
		{
			WorkshopItem item = WorkshopStore.Load(nPublishedFileID.m_PublishedFileId);
			bool hasVote = false, voteUp = false;
			if (item != null) { hasVote = item.votes.TryGetValue(WorkshopStore.CurrentAccount, out voteUp); }
			return CallbackDispatcher.QueueCallResult(new GetUserItemVoteResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = item != null ? EResult.k_EResultOK : EResult.k_EResultFileNotFound,
				m_bVotedUp = hasVote && voteUp, m_bVotedDown = hasVote && !voteUp, m_bVoteSkipped = !hasVote });
		}

		/// <summary>
		/// nAppId is ignored. The call result is a default UserFavoriteItemsListChanged_t, with
		/// none of the item id, result or add flag that Steam fills in, so a missing item looks the
		/// same as a success.
		/// </summary>
		public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
		{
			uint me = WorkshopStore.CurrentAccount;
			return ChangeItem(nPublishedFileID, item => { if (!item.favourites.Contains(me)) { item.favourites.Add(me); } }, result => new UserFavoriteItemsListChanged_t());
		}

		/// <summary>
		/// Same as AddItemToFavorites: nAppId is ignored, and the result is a default struct,
		/// whether or not the item exists.
		/// </summary>
		public static SteamAPICall_t RemoveItemFromFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
		{
			uint me = WorkshopStore.CurrentAccount;
			return ChangeItem(nPublishedFileID, item => item.favourites.Remove(me), result => new UserFavoriteItemsListChanged_t());
		}

		#endregion
	}
}
