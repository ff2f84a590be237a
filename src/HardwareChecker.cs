/*
 * Handles two command-line switches that each write a file instead of starting normally.
 * CheckCommandLineArgs scans every argument without regard to case. "resolution" writes the screen
 * sizes the display supports, together with the default quality and fog settings, as JSON.
 * "generateini" hands the work to the application instance. The caller learns from the return
 * value that a switch was handled.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class HardwareChecker
{
	private static Dictionary<string,int> pc;

	public struct DetectInfo
	{
		public int defualtQuilty;
		public bool defualtEnableFog;
		public List<ScreenResolution> outputResolution;
	}

	public struct ScreenResolution
	{
		public string Width;
		public string Height;
	}

	public HardwareChecker ()
	{
	}


	/// <summary>
	/// Returns true if at least one switch was found. If both appear, both files are written.
	/// </summary>
	public bool CheckCommandLineArgs()
	{
		bool needExit = false;

		string[] args = System.Environment.GetCommandLineArgs();
		for ( int i=0; i<args.Length; i++ ) {
			string checkStr = args[i].ToLower();
			switch ( checkStr ) {
			case "resolution":
				generateResolutionFile();
				needExit = true;
				break;
			case "generateini":
				generateIniFile();
				needExit = true;
				break;
			}
		}

		return needExit;
	}


	private void generateResolutionFile()
	{
		Resolution[] resolutions = Screen.resolutions;

		HashSet<string> uniqueRes = new HashSet<string>();
		DetectInfo info = new DetectInfo();
		info.defualtQuilty = (int)UISystemSetting.DefaultQuility;
		info.defualtEnableFog = UISystemSetting.DefaultEnableFog;

		List<ScreenResolution> outputRes = new List<ScreenResolution>();
		// Screen.resolutions can list the same width and height more than once, at different
		// refresh rates. The "WxH" text key keeps only the first entry for each size. Sizes
		// narrower than 1024 or shorter than 768 are dropped, so 1280x720 is skipped because 720 <
		// 768.
		for ( int i=0; i<resolutions.Length; i++ ) {
			ScreenResolution addRes;
			addRes.Height = resolutions[i].height.ToString();
			addRes.Width = resolutions[i].width.ToString();
			string resText = string.Format("{0}x{1}",addRes.Width, addRes.Height);
			if ( uniqueRes.Contains(resText) ) continue;
			if ( resolutions[i].width < 1024 ) continue;
			if ( resolutions[i].height < 768 ) continue;
			uniqueRes.Add(resText);
			outputRes.Add(addRes);
		}
		info.outputResolution = outputRes;

		string json = LitJson.JsonMapper.ToJson(info);
		// The JSON is written to resolution.dat in the folder above Application.dataPath,
		// replacing any earlier copy.
		string cfgFile = Path.Combine(Application.dataPath ,"../resolution.dat");
		using ( StreamWriter file = new StreamWriter(cfgFile) ) {
			file.WriteLine(json);
			file.Close();
		}
	}

	private void generateIniFile()
	{
		EOA4Application.instance.GenerateInit();
	}
}
