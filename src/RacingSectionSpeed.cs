/*
 * Holds a speed, a section time starting at 0 and a 200-unit distance.
 */
using UnityEngine;

public class RacingSectionSpeed
{
	public float	m_fSpeed;
	public float	m_fSectionTime = 0;
	public float	m_fDistance = 200.0f;
}
