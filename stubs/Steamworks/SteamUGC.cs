// Stand-in for the Steamworks.NET SteamUGC (Steam client API): the workshop calls (create, update, query, subscribe, vote). Their behaviour over a local workshop folder is issue 11.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// The workshop. A call that completes later returns a SteamAPICall_t whose result is queued with
	/// CallbackDispatcher.QueueCallResult and arrives on the next SteamAPI.RunCallbacks(); installs and
	/// downloads are broadcast with CallbackDispatcher.QueueCallback.
	/// </summary>
	public static class SteamUGC
	{
		public static SteamAPICall_t AddAppDependency(PublishedFileId_t nPublishedFileID, AppId_t nAppID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t AddDependency(PublishedFileId_t nParentPublishedFileID, PublishedFileId_t nChildPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool AddExcludedTag(UGCQueryHandle_t handle, string pTagName)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			throw new NotImplementedException("issue 11");
		}

		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			throw new NotImplementedException("issue 11");
		}

		public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
		{
			throw new NotImplementedException("issue 11");
		}

		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			throw new NotImplementedException("issue 11");
		}

		public static uint GetItemState(PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static void GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
		{
			throw new NotImplementedException("issue 11");
		}

		public static uint GetNumSubscribedItems()
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetQueryUGCChildren(UGCQueryHandle_t handle, uint index, PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			throw new NotImplementedException("issue 11");
		}

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t RemoveAppDependency(PublishedFileId_t nPublishedFileID, AppId_t nAppID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t RemoveItemFromFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetAllowCachedResponse(UGCQueryHandle_t handle, uint unMaxAgeSeconds)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetReturnChildren(UGCQueryHandle_t handle, bool bReturnChildren)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetReturnLongDescription(UGCQueryHandle_t handle, bool bReturnLongDescription)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata)
		{
			throw new NotImplementedException("issue 11");
		}

		public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
		{
			throw new NotImplementedException("issue 11");
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}

		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			throw new NotImplementedException("issue 11");
		}
	}
}
