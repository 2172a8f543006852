/*
 * Describes one trader reputation level: its amount, benefit text and trade terminal allowance
 * increase. It moves through a byte buffer, with version-gated reads for the later fields. A
 * comparer compares and hashes the reputation enum by its integer value.
 */
using System;
using System.Collections.Generic;

public class TraderReputationComparer : IEqualityComparer<TraderReputation> { public bool Equals(TraderReputation x, TraderReputation y) { return (x == y); } public int GetHashCode(TraderReputation x) { return (int)x; } public static TraderReputationComparer instance = new TraderReputationComparer(); }

[Serializable]
public class TraderReputationLevelInfo : ISerialisable
{
	public TraderReputation reputation;
	public int              amount;
	public string			benefitDescrStr = "";
	public int 				tradeTerminalAllowanceIncrease;

	/// <summary>
	/// benefitDescrStr is left out of this text.
	/// </summary>
	public override string ToString()
	{
		return ReusableData.FormatString("TraderReputationLevelInfo - reputation:{0}, amount:{1}, tradeTerminalAllowanceIncrease:{2}",
										 reputation, amount, tradeTerminalAllowanceIncrease);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(reputation           , buffer, offset);
		offset = DataEncoder.Encode(amount               , buffer, offset);
		offset = DataEncoder.Encode(benefitDescrStr      , buffer, offset);
		offset = DataEncoder.Encode(tradeTerminalAllowanceIncrease, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// reputation and amount are always read. The two later fields are read only from versions
		// 1020 and 447, in this stream order; otherwise they keep their initializer values.
		offset = DataEncoder.Decode(out reputation   , buffer, offset);
		offset = DataEncoder.Decode(out amount       , buffer, offset);

		if (Game.instance.currentBundleVersion >= 1020)
		{
			offset = DataEncoder.Decode(out benefitDescrStr, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 447)
		{
			offset = DataEncoder.Decode(out tradeTerminalAllowanceIncrease, buffer, offset);
		}
		
		return offset;
	}
}
