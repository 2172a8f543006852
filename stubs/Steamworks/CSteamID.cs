// Stand-in for the Steamworks.NET CSteamID (Steam client API): a 64-bit Steam id (account id, instance, account type and universe packed as in Steam).
using System;

namespace Steamworks
{
	/// <summary>
	/// A Steam user/group/server id. Bits 0-31 are the account id, 32-51 the instance, 52-55 the
	/// account type and 56-63 the universe.
	/// </summary>
	public struct CSteamID : IEquatable<CSteamID>
	{
		const uint accountTypeIndividual = 1;
		const uint accountTypeGameServer = 3;
		const uint accountTypeClan = 7;
		const uint accountTypeMax = 11;
		const uint universeMax = 5;
		const uint steamUserWebInstance = 4;

		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID)
		{
			m_SteamID = ulSteamID;
		}

		public AccountID_t GetAccountID()
		{
			return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul));
		}

		uint GetUnAccountInstance()
		{
			return (uint)((m_SteamID >> 32) & 0xFFFFFul);
		}

		uint GetAccountType()
		{
			return (uint)((m_SteamID >> 52) & 0xFul);
		}

		uint GetUniverse()
		{
			return (uint)((m_SteamID >> 56) & 0xFFul);
		}

		/// <summary>
		/// Whether the id could name a real account: a known account type and universe, and the
		/// per-type rules Steam applies (an individual has an account id and a desktop/console/web
		/// instance, a clan instance 0, a game server an account id).
		/// </summary>
		public bool IsValid()
		{
			uint accountType = GetAccountType();
			uint universe = GetUniverse();
			if (accountType == 0 || accountType >= accountTypeMax)
			{
				return false;
			}
			if (universe == 0 || universe >= universeMax)
			{
				return false;
			}
			uint accountId = GetAccountID().m_AccountID;
			if (accountType == accountTypeIndividual)
			{
				if (accountId == 0 || GetUnAccountInstance() > steamUserWebInstance)
				{
					return false;
				}
			}
			if (accountType == accountTypeClan)
			{
				if (accountId == 0 || GetUnAccountInstance() != 0)
				{
					return false;
				}
			}
			if (accountType == accountTypeGameServer)
			{
				if (accountId == 0)
				{
					return false;
				}
			}
			return true;
		}

		public override string ToString() { return m_SteamID.ToString(); }
		public override bool Equals(object other) { return other is CSteamID o && this == o; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
		public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
		public static bool operator !=(CSteamID x, CSteamID y) { return !(x == y); }
	}
}
