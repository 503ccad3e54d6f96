/*
 * Static device queries. Screen aspect values are computed on the first read of any aspect
 * property and cached after that. Connectivity, shadow and tilt checks read Unity state on each
 * call.
 */
using Common.Utility;
using UnityEngine;

public static class Device
{
	private static float screenAspectRaw;
	
	private static float uiRange;
	
	private static ScreenRatio screenAspect = ScreenRatio.RatioUnset;
	
	public static ScreenRatio ScreenAspect 
	{
		get
		{
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}

			return screenAspect;
		}
	}
	
	public static float ScreenAspectRaw
	{
		get
		{
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}

			return screenAspectRaw;
		}
	}

	public static float UIRange
	{
		get
		{
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}

			return uiRange;
		}
	}

	private static void RefreshAspectRatio()
	{
		// Long side over short side, so the value is at least 1 in either orientation; 1920x1080
		// gives about 1.78.
		screenAspectRaw = Screen.width <= Screen.height ? 
			(float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;
		
		// Portrait gives the reciprocal and landscape gives the ratio itself: 1080x1920 gives
		// about 0.56.
		uiRange = Screen.width <= Screen.height ? (1.0f / screenAspectRaw) : screenAspectRaw;

		screenAspect = ScreenRatio.RatioUnset;

		// A ratio of 1.78 is above 1.74 and maps to Ratio169, 1.6 maps to Ratio1610 and 1.5 maps
		// to Ratio32. Anything below 1.32 falls back to Ratio43.
		if (screenAspectRaw >= 1.32f && screenAspectRaw <= 1.49f)
		{
			screenAspect = ScreenRatio.Ratio43;
		}
		else if (screenAspectRaw > 1.49f && screenAspectRaw <= 1.59f)
		{
			screenAspect = ScreenRatio.Ratio32;
		}
		else if (screenAspectRaw > 1.59f && screenAspectRaw <= 1.74f)
		{
			screenAspect = ScreenRatio.Ratio1610;
		}
		else if (screenAspectRaw > 1.74f)
		{
			screenAspect = ScreenRatio.Ratio169;
		}
		else
		{
			screenAspect = ScreenRatio.Ratio43;
		}
	}

	
	public static bool IsConnected ()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;	
	}
	
	public static bool SupportsShadows ()
	{
		return SystemInfo.supportsShadows;	
	}
	
	/// <summary>
	/// Returns true if device supports tilt
	/// </summary>
	public static bool CanTilt ()
	{
		return SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer;
	}
	
	public static bool IsHardwareDecent ()
	{
		return true;
	}

	/// <summary>
	/// Used to set screen resolution
	/// </summary>
	/// <param name="width">Width in pixels</param>
	public static void SetScreenWidth (int width)
	{
		// Keeps the current aspect: a width of 1280 on a 1920x1080 screen gives a height of
		// 1080/1920*1280 = 720, truncated by the int cast.
		Screen.SetResolution(width, (int)((float)Screen.height / (float)Screen.width * width), true);
	}
	
	/// <summary>
	/// Used to set screen resolution
	/// </summary>
	/// <param name="height">Height in pixels</param>
	public static void SetScreenHeight (int height)
	{
		Screen.SetResolution((int)((float)Screen.width / (float)Screen.height * height), height, true);
	}
}
