using System.Collections.Generic;

/// <summary>
/// The outcome of a race: ranks lists the horse numbers from first to last, single_ is the win
/// odds of the winner, double_ the quinella odds of the first two, triple_ the trio odds of the
/// first three.
/// </summary>
public class RaceResultData
{
	public List<int> ranks;
	public double single_;
	public double double_;
	public double triple_;
}
