// Stands in for the device free-space plug-in: every storage kind reads the free space of the drive that holds the app's data.
using System.IO;
using UnityEngine;

public static class cc2FreeSpacePlugin
{
	public enum ECHECKTYPE
	{
		Internal,
		SdCard,
		PBT_ECT_EXE,
		PBT_MOVIE,
	}

	public static int GetMegaByte(ECHECKTYPE type)
	{
		DriveInfo drive = new DriveInfo(Path.GetFullPath(Application.persistentDataPath));
		return (int)(drive.AvailableFreeSpace / (1024 * 1024));
	}
}
