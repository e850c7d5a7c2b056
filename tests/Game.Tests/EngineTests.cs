using UnityEngine;
using Xunit;

/// <summary>
/// The engine stand-in's frame loop running a MonoBehaviour of the game.
/// </summary>
[Collection("engine")]
public class EngineTests
{
	[Fact]
	public void FrameLoopRunsStartThenUpdateOfAGameBehaviour()
	{
		EngineHost.Reset();
		var target = new GameObject("BillboardTarget");
		target.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		var billboard = new GameObject("Billboard");
		billboard.AddComponent<AutoBillboard>().lookObjectName = "BillboardTarget";
		Assert.Equal(Vector3.forward, billboard.transform.forward);

		EngineHost.Step();

		// Start found the target by name, then Update turned the billboard to face against the target's forward.
		Assert.True(Vector3.Distance(Vector3.left, billboard.transform.forward) < 1e-4f, billboard.transform.forward.ToString("F3"));
	}
}
