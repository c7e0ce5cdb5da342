using System.Collections.Generic;

/// <summary>
/// The recorded run of one horse: SPT is its finishing time in seconds, sectionTime the time of
/// each 200 m section from the start (their sum is SPT). The best SPT wins the race.
/// </summary>
public class SimulatorRecodedData
{
	public int hno;
	public double SPT;
	public List<double> sectionTime;
}
