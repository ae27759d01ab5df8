using System.Collections.Generic;
using FuzzNet;
using UnityEngine;
using Xunit;

// The example's session (example/Program.cs) from the main menu to the end of its stretch of track.
public class ExampleTests : SceneTest
{
	readonly List<string> m_Logs = new List<string>();

	public ExampleTests()
	{
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		FuzzNetServer.StaticDataFile = null;
		base.Dispose();
	}

	void OnLog(string pText, string pStack, LogType pType)
	{
		m_Logs.Add(pType == LogType.Log ? pText : pType + ": " + pText);
	}

	[Fact]
	public void TheSessionShowsTheFirstMessageThenRunsPastTheLastObstacle()
	{
		DynamiteExplosionEffect lDynamite = Program.Run();

		Assert.True(HugoController.Instance.GetHugoCollisionFront().z > lDynamite.transform.position.z);
		Assert.False(lDynamite.transform.Find("Mesh").gameObject.activeSelf);
		Assert.DoesNotContain(m_Logs, l => l.StartsWith("Error") || l.StartsWith("Exception") || l.StartsWith("Warning"));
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
