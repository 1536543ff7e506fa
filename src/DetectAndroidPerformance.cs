/*
 * Lazily builds one shared instance that reads the device model, GPU name plus ID and RAM from
 * Unity's SystemInfo once, then sets a 30 or 60 fps target.
 */
using UnityEngine;

public class DetectAndroidPerformance {

	private static DetectAndroidPerformance instance;

	private DetectAndroidPerformance()
	{
		setAllParameters();
	}

	public static DetectAndroidPerformance Instance 
	{
		get
		{
			if(instance == null)
				instance = new DetectAndroidPerformance();
			return instance;
		}
	}

	public string Model {
		get;
		private set;
	}

	public string GPU {
		get;
		private set;
	}

	public int RAM {
		get;
		private set;
	}

	public void PrintDetails()
	{
		Debug.Log ("[ANDROID PERFORMANCE] | MODEL | : " + Model
		           + " | GPU | : " + GPU + " | RAM | : " + RAM);
	}


	public void AdjustFramerate()
	{
		if (IsDeviceSlow ())
			Application.targetFrameRate = 30;
		else Application.targetFrameRate = 60;
	}


	private void setAllParameters()
	{
		Model = SystemInfo.deviceModel;
		GPU = SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceID;
		RAM = SystemInfo.systemMemorySize;
	}

	private bool IsDeviceSlow()
	{
		// RAM is in megabytes, so 1024 counts as slow; GetSDKLevel always returns 19, leaving RAM
		// below 1536 as the only deciding test.
		return RAM < 1536 || GetSDKLevel () < 18;
	}

	private int GetSDKLevel()
	{
		return 19;
	}
}
