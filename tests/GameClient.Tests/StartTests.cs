using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerIsCreatedAndReachesTheMainPageThenLogsStraightInAgain()
	{
		Game.NewPlayerToMainPage("Alice");
		Assert.Equal("Alice", SingletonMonoBehaviour<UserData>.Instance.UserName);
		Assert.Equal("10/10", Game.Text("txtLp"));

		Game.Boot(keepPlayer: true);
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		Assert.True(Engine.RunUntil(() => Game.Text("Header/txtName") == "Alice", 4000));
	}
}
