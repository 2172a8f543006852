// Stand-in for the Steamworks.NET enums (Steam client API) the workshop code uses: EResult, EItemState, ERemoteStoragePublishedFileVisibility, EUGCMatchingUGCType, EUGCQuery, EUserUGCList, EUserUGCListSortOrder, EWorkshopFileType — with Steam's numeric values.
using System;

namespace Steamworks
{
	/// <summary>The outcome of a Steam call.</summary>
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8,
		k_EResultFileNotFound = 9,
		k_EResultAccessDenied = 15,
	}

	/// <summary>Flags saying what this machine holds of a workshop item.</summary>
	[Flags]
	public enum EItemState
	{
		k_EItemStateNone = 0,
		k_EItemStateSubscribed = 1,
		k_EItemStateInstalled = 4,
		k_EItemStateNeedsUpdate = 8,
	}

	/// <summary>Who can see a workshop item; the game stores it as a byte and casts it.</summary>
	public enum ERemoteStoragePublishedFileVisibility
	{
		k_ERemoteStoragePublishedFileVisibilityPublic = 0,
		k_ERemoteStoragePublishedFileVisibilityPrivate = 2,
	}

	/// <summary>Which kind of workshop content a query matches.</summary>
	public enum EUGCMatchingUGCType
	{
		k_EUGCMatchingUGCType_Items = 0,
	}

	/// <summary>The ranking of an all-items workshop query; the menus pass it in (the stand-in ranks other values by date).</summary>
	public enum EUGCQuery
	{
		k_EUGCQuery_RankedByVote = 0,
	}

	/// <summary>Which of a user's workshop lists a query reads.</summary>
	public enum EUserUGCList
	{
		k_EUserUGCList_Published = 0,
		k_EUserUGCList_VotedOn = 1,
		k_EUserUGCList_VotedUp = 2,
		k_EUserUGCList_VotedDown = 3,
		k_EUserUGCList_Favorited = 5,
		k_EUserUGCList_Subscribed = 6,
	}

	/// <summary>The order of a user-list workshop query.</summary>
	public enum EUserUGCListSortOrder
	{
		k_EUserUGCListSortOrder_LastUpdatedDesc = 3,
		k_EUserUGCListSortOrder_SubscriptionDateDesc = 4,
	}

	/// <summary>The kind of a workshop item being created.</summary>
	public enum EWorkshopFileType
	{
		k_EWorkshopFileTypeCommunity = 0,
	}
}
