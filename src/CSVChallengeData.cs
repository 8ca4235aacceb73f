/*
 * Unity asset that holds a serialized list of ChallengeData rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSVChallengeData:ScriptableObject {
    public List<ChallengeData> challengeData;
}
