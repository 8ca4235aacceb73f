/*
 * Checks request and response framing without a server: requests built by NetworkData are opened
 * with Mcrypt under the request key, and responses sealed under the response key are split by
 * DecodeResponseHeader and RemoveDataHeader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TacNetwork;
using Xunit;

public class NetworkDataTests
{
	/// <summary>
	/// Mcrypt keeps its keys in static fields shared with other tests, so each test instance sets
	/// them again.
	/// </summary>
	public NetworkDataTests()
	{
		Mcrypt.ReqestCryptKey = "request-key-0001";
		Mcrypt.ResponseCryptKey = "respons-key-0002";
	}

	[Fact]
	public void RequestIsEncryptedHeaderThenJson()
	{
		var body = new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", "usr1110" }, { "name", "名前" } } } };
		byte[] sent = NetworkData.ConvertToBinaryData(body, ConnectionCode.usr1110, true);

		byte[] plain = new Mcrypt().decode(sent, Mcrypt.ReqestCryptKey);
		string json = Encoding.UTF8.GetString(plain, 11, plain.Length - 11);
		// The header is compared byte for byte, including the JSON length just before its last
		// byte.
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 11, 0, 0, 0, (byte)json.Length, 0 }, plain.Take(11).ToArray());
		Assert.Contains("\"code\":\"usr1110\"", json);
		Assert.Equal("名前", LitJson.JsonMapper.ToObject(json)["node_param"]["name"].ToString());
	}

	[Fact]
	public void ResponseHeaderChainGivesTheJsonStart()
	{
		string json = "{\"node_head\":{},\"node_data\":{\"result\":1,\"text\":\"" + new string('x', 5000) + "\"}}";
		byte[] payload = Encoding.UTF8.GetBytes(json);
		// The 5000-character text makes the length exceed 255, so bytes 8 and 9 carry it high byte
		// first; decoding reports a header length of 10 while the JSON starts at 11.
		byte[] header = { 1, 0, 0, 0, 0, 11, 0, 0, (byte)(payload.Length >> 8), (byte)payload.Length, 0 };
		byte[] reply = new Mcrypt().encode(header.Concat(payload).ToArray(), Mcrypt.ResponseCryptKey);

		int headerLength = 0;
		var headers = NetworkData.DecodeResponseHeader(reply, ref headerLength);
		Assert.Equal(10, headerLength);
		Assert.Single(headers);
		Assert.Equal(11, headers[0]["start"]);
		Assert.Equal(payload.Length, headers[0]["length"]);
		Assert.Equal(json, Encoding.UTF8.GetString(NetworkData.RemoveDataHeader(reply, headers[0]["start"])));
	}

	[Fact]
	public void ResponseWithoutHeaderEndsTheChainAtOnce()
	{
		// A first byte of zero yields no headers and resets headerLength from -1 to 0.
		byte[] reply = new Mcrypt().encode(new byte[] { 0, (byte)'{', (byte)'}' }, Mcrypt.ResponseCryptKey);
		int headerLength = -1;
		Assert.Empty(NetworkData.DecodeResponseHeader(reply, ref headerLength));
		Assert.Equal(0, headerLength);
	}
}
