using System;


[Serializable]
public class BannerData {
    public string banner_url;
    public int type;
    public string link;

    /// <summary>
    /// The empty constructor leaves every field at its default: null strings and zero type.
    /// </summary>
    public BannerData()
    {

    }
}
