using UnityEngine;

/// <summary>
/// UIPointerClickObject がタップされたオブジェクトを知らせる先
/// </summary>
public interface IPointerClick
{
	void IClickObject(GameObject obj);
}
