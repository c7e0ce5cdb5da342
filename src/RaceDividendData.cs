using System.Collections.Generic;

/// <summary>
/// The odds of a race, keyed by horse number as text. single_[n] is the win odds of horse n,
/// double_[a][b] (a &lt; b) the quinella odds of the pair, triple_[a][b][c] (a &lt; b &lt; c) the trio
/// odds that RootData.SetTripleData derives from single_.
/// </summary>
public class RaceDividendData
{
	public Dictionary<string, double> single_;
	public Dictionary<string, Dictionary<string, double>> double_;
	public Dictionary<string, Dictionary<string, Dictionary<string, double>>> triple_;
}
