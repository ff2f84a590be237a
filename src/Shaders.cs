using UnityEngine;

/// <summary>
/// 儲存shader變數的類別
/// </summary>
public class Shaders : MonoBehaviour
{
	public Shader[] list;
}
