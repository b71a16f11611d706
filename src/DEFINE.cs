using UnityEngine;

/// <summary>
/// Shared game constants. PI is a single-precision float.
/// </summary>
public class DEFINE
{
	// 물리 수치
	public const float PI = 3.141592f;
}
