/// <summary>
/// Serializable challenge record with no logic; its dates stay plain strings.
/// </summary>
[System.Serializable]
public class ChallengeData {
    public int CHALLENGE_ID;
    public string NAME;
    public string OPEN_DATE;
    public string CLOSE_DATE;
    public int DAY_ID;
}
