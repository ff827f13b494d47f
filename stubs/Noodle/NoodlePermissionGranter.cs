// Stands in for the Noodle Android permission plugin: the permission is always granted.
using System;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { WRITE_EXTERNAL_STORAGE }

	public static event Action<bool, bool> PermissionRequestCallback;

	// -1 means granted.
	public static int GetPermissionStatus() { return -1; }

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		PermissionRequestCallback?.Invoke(true, false);
	}
}
