using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartRunsFromStartupToTheStartSceneWithCommunicationOff()
	{
		EngineHost.Reset();
		bool communication = SysGame.CommunicationEnabled;
		SysGame.Sound = null;
		SysGame.Config = null;
		try
		{
			Assert.Equal(0, Program.Main(new[] { "--offline", "--start-scene", "TestStartScene" }));
			Assert.Equal("TestStartScene", Application.loadedLevelName);
			Assert.NotNull(SysGame.Sound);
			Assert.NotNull(SysGame.Config);
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Null(GameObject.Find("Startup"));
		}
		finally
		{
			SysGame.CommunicationEnabled = communication;
		}
	}
}
