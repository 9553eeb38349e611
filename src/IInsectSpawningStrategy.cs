/// <summary>
/// Interface for interchangeable insect spawning strategies with init, update, spawn and reset
/// steps.
/// </summary>
public interface IInsectSpawningStrategy
{
	void initStrategy();
	void updateStrategy();
	void checkAndSpawn();
	void resetStrategy();
	void initializeBugPool();
	E_BUG_TYPE getBugType();
	int getBugKilled();
}
