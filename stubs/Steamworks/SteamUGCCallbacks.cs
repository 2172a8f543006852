// Stand-in for the Steamworks.NET ISteamUGC callback structs (Steam client API): CreateItemResult_t, SubmitItemUpdateResult_t, DeleteItemResult_t, SteamUGCQueryCompleted_t, GetAppDependenciesResult_t, UserFavoriteItemsListChanged_t, SetUserItemVoteResult_t, GetUserItemVoteResult_t, AddUGCDependencyResult_t, AddAppDependencyResult_t, RemoveAppDependencyResult_t, ItemInstalled_t, DownloadItemResult_t.
namespace Steamworks
{
	/// <summary>Result of SteamUGC.CreateItem.</summary>
	public struct CreateItemResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
	}

	/// <summary>Result of SteamUGC.SubmitItemUpdate.</summary>
	public struct SubmitItemUpdateResult_t
	{
		public EResult m_eResult;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Result of SteamUGC.DeleteItem.</summary>
	public struct DeleteItemResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Result of SteamUGC.SendQueryUGCRequest; the items are read from m_handle.</summary>
	public struct SteamUGCQueryCompleted_t
	{
		public UGCQueryHandle_t m_handle;
		public EResult m_eResult;
		public uint m_unNumResultsReturned;
		public uint m_unTotalMatchingResults;
		public bool m_bCachedData;
	}

	/// <summary>Result of a query of an item's app dependencies (no field is read by the game).</summary>
	public struct GetAppDependenciesResult_t
	{
	}

	/// <summary>Result of SteamUGC.AddItemToFavorites/RemoveItemFromFavorites (no field is read by the game).</summary>
	public struct UserFavoriteItemsListChanged_t
	{
	}

	/// <summary>Result of SteamUGC.SetUserItemVote.</summary>
	public struct SetUserItemVoteResult_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
		public bool m_bVoteUp;
	}

	/// <summary>Result of SteamUGC.GetUserItemVote.</summary>
	public struct GetUserItemVoteResult_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
		public bool m_bVotedUp;
		public bool m_bVotedDown;
		public bool m_bVoteSkipped;
	}

	/// <summary>Broadcast when a subscribed workshop item has been installed.</summary>
	public struct ItemInstalled_t
	{
		public AppId_t m_unAppID;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Broadcast when a workshop item download (SteamUGC.DownloadItem) has finished.</summary>
	public struct DownloadItemResult_t
	{
		public AppId_t m_unAppID;
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
	}

	/// <summary>Result of SteamUGC.AddDependency.</summary>
	public struct AddUGCDependencyResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public PublishedFileId_t m_nChildPublishedFileId;
	}

	/// <summary>Result of SteamUGC.AddAppDependency.</summary>
	public struct AddAppDependencyResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public AppId_t m_nAppID;
	}

	/// <summary>Result of SteamUGC.RemoveAppDependency.</summary>
	public struct RemoveAppDependencyResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public AppId_t m_nAppID;
	}
}
