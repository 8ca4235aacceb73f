/*
 * Builds a static dictionary of challenge rows keyed by CHALLENGE_ID from the "challenge" asset in
 * the "csv" bundle the first time it is read. Every later read returns that same dictionary.
 */
using System.Collections.Generic;

public class CHALLENGESTATUS
{
	private static Dictionary<int, ChallengeData> _challengeDic = null;

	/// <summary>
	/// CSV data.
	/// </summary>
	public static Dictionary<int, ChallengeData> ChallengeDic
	{
		get
		{
			if (_challengeDic == null)
			{
				_challengeDic = new Dictionary<int, ChallengeData>();

				//CSVからimport
				CSVChallengeData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVChallengeData>("csv", "challenge");

				foreach(ChallengeData cdata in data.challengeData)
				{
					var key = cdata.CHALLENGE_ID;
					// Dictionary.Add throws ArgumentException when two rows share a CHALLENGE_ID.
					_challengeDic.Add(key, cdata);
				}
			}
			return _challengeDic;
		}
	}
}
