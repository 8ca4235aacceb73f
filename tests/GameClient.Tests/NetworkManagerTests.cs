using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NetworkManagerTests
{
	static void Send(ConnectionCode code, System.Action<string> done)
	{
		var param = new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", code.ToString() } } } };
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(code, param, done);
	}

	[Fact]
	public void ANodeErrorShowsTheErrorAndGoesBackToTheTitle()
	{
		Game.Boot();
		Game.Click("TapToStart");
		bool answered = false;
		Send(ConnectionCode.hom1210, s => answered = true);
		Assert.True(Game.WaitFor("Right"));
		Assert.Equal("通信エラー", Game.Text("Base/Title"));
		Game.Click("Right");
		Assert.True(Game.WaitFor("TapToStart"));
		Assert.False(answered);
	}

	[Fact]
	public void ATransportErrorIsRetriedWithTheSameRequest()
	{
		Game.Boot();
		Mcrypt.ReqestCryptKey = "wrong-key-012345";
		string reply = null;
		Send(ConnectionCode.usr1110, s => reply = s);
		Assert.True(Engine.RunUntil(() => Game.Text("Message") == "通信に失敗しました。\nリトライします"));
		Mcrypt.ReqestCryptKey = Game.Key;
		Game.Click("Right");
		Assert.True(Engine.RunUntil(() => reply != null));
		Assert.Contains("\"result\":3", reply);
	}
}
