/// <summary>
/// Negative skill indices the PvP action handler passes to FireSkill.
/// </summary>
public class PvPConstValue {
	public const int RushType = -1;
	public const int ZoomIn = -2;
	public const int FireBall = -3;
	public const int WaterBall = -4;
	public const int LandBall = -5;
}
