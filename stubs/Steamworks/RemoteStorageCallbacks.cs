// Stand-in for the Steamworks.NET ISteamRemoteStorage callback structs (Steam client API): RemoteStorageSubscribePublishedFileResult_t, RemoteStorageUnsubscribePublishedFileResult_t, RemoteStorageDownloadUGCResult_t.
namespace Steamworks
{
	/// <summary>Result of SteamUGC.SubscribeItem.</summary>
	public struct RemoteStorageSubscribePublishedFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Result of SteamUGC.UnsubscribeItem.</summary>
	public struct RemoteStorageUnsubscribePublishedFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Result of downloading a file stored with a workshop item.</summary>
	public struct RemoteStorageDownloadUGCResult_t
	{
		public EResult m_eResult;
		public UGCHandle_t m_hFile;
		public int m_nSizeInBytes;
		public string m_pchFileName;
	}
}
