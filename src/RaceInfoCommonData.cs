using System.Collections.Generic;

/// <summary>
/// One entrant of a race. p_r is the overall rating (0 to 100) as text, h_k the running style,
/// c_d the condition icon number, rq the quinella rate in percent, r_j, s_c and s_g the jockey,
/// front and closer abilities (0 to 100), s1f and g3f the first 200 m and last 600 m times in
/// seconds, r3r the last three finishing places.
/// </summary>
public class RaceInfoCommonData
{
	public int hno;
	public string hname;
	public string p_r;
	public string h_k;
	public int c_d;
	public string sx;
	public int rq;
	public int r_j;
	public int s_c;
	public int s_g;
	public double s1f;
	public double g3f;
	public List<int> r3r;
}
