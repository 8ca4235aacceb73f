/*
 * Sends through PrideTor.NetworkManager to the running game server: a node error or a reply
 * missing node_head or node_data must show the error and return to the title without calling back,
 * while a transport failure must offer a retry that resends the request.
 */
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

	[Theory]
	[InlineData(null)]
	[InlineData("node_head")]
	[InlineData("node_data")]
	public void ANodeErrorOrAReplyWithoutHeadOrDataShowsTheErrorAndGoesBackToTheTitle(string dropped)
	{
		Game.Boot();
		Game.Click("TapToStart");
		bool answered = false;
		// a sid with no account gets node_error; otherwise a good reply loses one of its parts
		if (dropped != null) GameServer.Program.ReplyHook = json => json.Replace("\"" + dropped + "\"", "\"dropped_" + dropped + "\"");
		try { Send(dropped == null ? ConnectionCode.hom1210 : ConnectionCode.usr1110, s => answered = true); Assert.True(Game.WaitFor("Right")); }
		finally { GameServer.Program.ReplyHook = null; }
		Assert.Equal("通信エラー", Game.Text("Base/Title"));
		Game.Click("Right");
		Assert.True(Game.WaitFor("TapToStart"));
		Assert.False(answered);
	}

	[Fact]
	public void ATransportErrorIsRetriedWithTheSameRequest()
	{
		Game.Boot();
		// A wrong request key makes the first send fail; Game.Key is restored before Right is
		// tapped so the retried request succeeds.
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
