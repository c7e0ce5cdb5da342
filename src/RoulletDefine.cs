/// <summary>
/// The roulette wheel: CELL_COUNT cells of CELL_ANGLE degrees (24 lights, two per cell, 15 degrees
/// apart). A spin turns BASE_ROTATE full turns plus the way to the won cell in SPIN_TIME seconds; the
/// pin swings when it is within PINANI_ANGLE of a cell border.
/// </summary>
public class RoulletDefine
{
	public const int CELL_COUNT = 12;
	public const float CELL_ANGLE = 360f / CELL_COUNT;
	public const float PINANI_ANGLE = 5f;
	public const float SPIN_TIME = 5f;
	public const int BASE_ROTATE = 5;
}
