// Stand-in for the Steamworks.NET handle and id types (Steam client API): AppId_t, AccountID_t, PublishedFileId_t, SteamAPICall_t, UGCQueryHandle_t, UGCUpdateHandle_t, UGCHandle_t — value wrappers compared by value.
using System;

namespace Steamworks
{
	/// <summary>A Steam application id.</summary>
	public struct AppId_t : IEquatable<AppId_t>
	{
		public static readonly AppId_t Invalid = new AppId_t(0x0);

		/// <summary>
		/// Unlike Steamworks.NET, whose id and handle wrappers also have explicit casts to and from
		/// their raw number and a CompareTo, these stub wrappers have neither, so values are built
		/// with the constructor and read through the field.
		/// </summary>
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString() { return m_AppId.ToString(); }
		public override bool Equals(object other) { return other is AppId_t o && this == o; }
		public override int GetHashCode() { return m_AppId.GetHashCode(); }
		public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
		public static bool operator ==(AppId_t x, AppId_t y) { return x.m_AppId == y.m_AppId; }
		public static bool operator !=(AppId_t x, AppId_t y) { return !(x == y); }
	}

	/// <summary>The account part (low 32 bits) of a CSteamID.</summary>
	public struct AccountID_t : IEquatable<AccountID_t>
	{
		public uint m_AccountID;

		public AccountID_t(uint value)
		{
			m_AccountID = value;
		}

		public override string ToString() { return m_AccountID.ToString(); }
		public override bool Equals(object other) { return other is AccountID_t o && this == o; }
		public override int GetHashCode() { return m_AccountID.GetHashCode(); }
		public bool Equals(AccountID_t other) { return m_AccountID == other.m_AccountID; }
		public static bool operator ==(AccountID_t x, AccountID_t y) { return x.m_AccountID == y.m_AccountID; }
		public static bool operator !=(AccountID_t x, AccountID_t y) { return !(x == y); }
	}

	/// <summary>The id of a workshop item.</summary>
	public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
	{
		/// <summary>
		/// Steamworks.NET's PublishedFileId_t also has an Invalid field, a cast from ulong and
		/// CompareTo; this stub keeps only the cast to ulong below.
		/// </summary>
		public ulong m_PublishedFileId;

		public PublishedFileId_t(ulong value)
		{
			m_PublishedFileId = value;
		}

		public override string ToString() { return m_PublishedFileId.ToString(); }
		public override bool Equals(object other) { return other is PublishedFileId_t o && this == o; }
		public override int GetHashCode() { return m_PublishedFileId.GetHashCode(); }
		public bool Equals(PublishedFileId_t other) { return m_PublishedFileId == other.m_PublishedFileId; }
		public static bool operator ==(PublishedFileId_t x, PublishedFileId_t y) { return x.m_PublishedFileId == y.m_PublishedFileId; }
		public static bool operator !=(PublishedFileId_t x, PublishedFileId_t y) { return !(x == y); }
		public static explicit operator ulong(PublishedFileId_t that) { return that.m_PublishedFileId; }
	}

	/// <summary>The handle of an asynchronous call; its result arrives through the CallResult set on it.</summary>
	public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0x0);

		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value)
		{
			m_SteamAPICall = value;
		}

		public override string ToString() { return m_SteamAPICall.ToString(); }
		public override bool Equals(object other) { return other is SteamAPICall_t o && this == o; }
		public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
		public bool Equals(SteamAPICall_t other) { return m_SteamAPICall == other.m_SteamAPICall; }
		public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall == y.m_SteamAPICall; }
		public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) { return !(x == y); }
	}

	/// <summary>The handle of a workshop query being built or sent.</summary>
	public struct UGCQueryHandle_t : IEquatable<UGCQueryHandle_t>
	{
		public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(0xffffffffffffffff);

		public ulong m_UGCQueryHandle;

		public UGCQueryHandle_t(ulong value)
		{
			m_UGCQueryHandle = value;
		}

		public override string ToString() { return m_UGCQueryHandle.ToString(); }
		public override bool Equals(object other) { return other is UGCQueryHandle_t o && this == o; }
		public override int GetHashCode() { return m_UGCQueryHandle.GetHashCode(); }
		public bool Equals(UGCQueryHandle_t other) { return m_UGCQueryHandle == other.m_UGCQueryHandle; }
		public static bool operator ==(UGCQueryHandle_t x, UGCQueryHandle_t y) { return x.m_UGCQueryHandle == y.m_UGCQueryHandle; }
		public static bool operator !=(UGCQueryHandle_t x, UGCQueryHandle_t y) { return !(x == y); }
	}

	/// <summary>The handle of a workshop item update being built or submitted.</summary>
	public struct UGCUpdateHandle_t : IEquatable<UGCUpdateHandle_t>
	{
		/// <summary>
		/// Steamworks.NET gives UGCUpdateHandle_t an Invalid field; this stub does not.
		/// </summary>
		public ulong m_UGCUpdateHandle;

		public UGCUpdateHandle_t(ulong value)
		{
			m_UGCUpdateHandle = value;
		}

		public override string ToString() { return m_UGCUpdateHandle.ToString(); }
		public override bool Equals(object other) { return other is UGCUpdateHandle_t o && this == o; }
		public override int GetHashCode() { return m_UGCUpdateHandle.GetHashCode(); }
		public bool Equals(UGCUpdateHandle_t other) { return m_UGCUpdateHandle == other.m_UGCUpdateHandle; }
		public static bool operator ==(UGCUpdateHandle_t x, UGCUpdateHandle_t y) { return x.m_UGCUpdateHandle == y.m_UGCUpdateHandle; }
		public static bool operator !=(UGCUpdateHandle_t x, UGCUpdateHandle_t y) { return !(x == y); }
	}

	/// <summary>The handle of a file stored with a workshop item (its content or preview).</summary>
	public struct UGCHandle_t : IEquatable<UGCHandle_t>
	{
		/// <summary>
		/// Steamworks.NET gives UGCHandle_t an Invalid field; this stub does not.
		/// </summary>
		public ulong m_UGCHandle;

		public UGCHandle_t(ulong value)
		{
			m_UGCHandle = value;
		}

		public override string ToString() { return m_UGCHandle.ToString(); }
		public override bool Equals(object other) { return other is UGCHandle_t o && this == o; }
		public override int GetHashCode() { return m_UGCHandle.GetHashCode(); }
		public bool Equals(UGCHandle_t other) { return m_UGCHandle == other.m_UGCHandle; }
		public static bool operator ==(UGCHandle_t x, UGCHandle_t y) { return x.m_UGCHandle == y.m_UGCHandle; }
		public static bool operator !=(UGCHandle_t x, UGCHandle_t y) { return !(x == y); }
	}
}
