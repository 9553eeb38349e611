using UnityEngine;

/// <summary>
/// Sits on the centipede prefab. The object a spawn strategy instantiates becomes the head of a
/// group: InitialCentipede builds the rest of the chain from the same prefab on a spawn point and
/// keeps it hidden until enableCentipedes lets it walk.
/// </summary>
public class CreateCentipede : MonoBehaviour
{
	/// <summary>
	/// Speed of every centipede in world units per second, set at each wave start from the two
	/// values below.
	/// </summary>
	public static float centipedeSpeed;
	public static float centipedeSpeedConts;
	public static float centipedeSpeedIncrement;

	public int numberOfSegments;

	/// <summary>
	/// This object is the head; numberOfSegments - 1 followers are made from the level's
	/// centipede prefab. All segments share the group id and the die handler, which is raised
	/// once for every segment that dies.
	/// </summary>
	public void InitialCentipede(int groupId, MoveControl.DieEventHandler dieHandler)
	{
		GameObject segmentPrefab = GameLogic.sGameLogic.CentipedePrefab;
		MoveControl head = GetComponent<MoveControl>();
		head.joinGroup(groupId, dieHandler, 0);

		MoveControl last = head;
		for (int i = 1; i < numberOfSegments; i++)
		{
			GameObject segment = Instantiate(segmentPrefab) as GameObject;
			MoveControl mc = segment.GetComponent<MoveControl>();
			mc.joinGroup(groupId, dieHandler, i);
			mc.leader = last;
			last.follower = mc;
			last = mc;
		}

		MoveControl.placeChain(head, MoveControl.nextSpawnPoint());

		for (MoveControl mc = head; mc != null; mc = mc.follower)
		{
			mc.gameObject.SetActiveRecursively(false);
		}
	}

	public void enableCentipedes()
	{
		for (MoveControl mc = GetComponent<MoveControl>(); mc != null; mc = mc.follower)
		{
			mc.gameObject.SetActiveRecursively(true);
		}
	}
}
