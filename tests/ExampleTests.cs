using FuzzNet;
using UnityEngine;
using Xunit;

// The example's session (example/Program.cs) from the main menu to the end of its stretch of track.
public class ExampleTests : SceneTest
{
	public override void Dispose()
	{
		FuzzNetServer.StaticDataFile = null;
		base.Dispose();
	}

	[Fact]
	public void TheSessionShowsTheFirstMessageThenRunsPastTheLastObstacle()
	{
		DynamiteExplosionEffect lDynamite = Program.Run();

		Assert.True(HugoController.Instance.GetHugoCollisionFront().z > lDynamite.transform.position.z);
		Assert.False(lDynamite.transform.Find("Mesh").gameObject.activeSelf);
		Assert.Empty(m_Errors);
		Assert.Contains("[Metrics] TimeBetweenSessions {Within 2 Days:1}", m_Logs);
		// The server's order puts the starter pack before the daily reward, which was queued first.
		Assert.Contains("[UI] shown: StarterPackPromo", m_Logs);
		Assert.DoesNotContain("[UI] shown: DailyReward", m_Logs);
		string[] lTrack = { "door is opening", "birds fly away", "fuse is lit", "dynamite explodes", "passed the obstacles" };
		int lLast = -1;
		foreach (string lEvent in lTrack)
		{
			int lAt = m_Logs.FindIndex(l => l.Contains(lEvent));
			Assert.True(lAt > lLast, lEvent);
			lLast = lAt;
		}
	}
}
