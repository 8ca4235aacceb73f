using LitJson;

/// <summary>
/// JSON の変換 (LitJson)
/// </summary>
public static class JsonManager
{
	public static string ConvertToJson(object obj)
	{
		return JsonMapper.ToJson(obj);
	}

	public static JsonData Parse(string json)
	{
		return JsonMapper.ToObject(json);
	}
}
