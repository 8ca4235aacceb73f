/*
 * Holds iOS and Android token strings, set in the Inspector and empty by default.
 */
using UnityEngine;

public class AdjustTokenSetter : MonoBehaviour {
    public string iOSToken = string.Empty;
    public string AndroidToken = string.Empty;
}
