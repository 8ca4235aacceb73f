using UnityEngine;

public class Receiver : MonoBehaviour
{
    public string Argument;
    /// <summary>
    /// Keeps only the latest message, since each call overwrites Argument.
    /// </summary>
    public void TriggerOpenURL(string message)
    {
        this.Argument = message;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
