/*
 * Static screen helpers: a fixed tall-display flag and the height-to-width ratio.
 */
using UnityEngine;

public class SysDevice
{
	public static bool IsTallDisplay
	{
		get
		{
			return false; //3分割を2分割にしたので、高い解像度に対応不要
		}
	}
	public static float ScreenRate
	{
		get
		{
			return (float)Screen.height / (float)Screen.width;
		}
	}
}
