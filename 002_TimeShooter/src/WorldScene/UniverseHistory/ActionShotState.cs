/*
 * Which shot an action fires: primary, secondary, or none.
 */
namespace TimeShooter.WorldScene.UniverseHistory
{
	public enum ActionShotState
	{
		PrimaryShoot, SecondaryShoot, NoShoot
	}
}
