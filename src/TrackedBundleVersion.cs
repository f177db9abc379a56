/*
 * Holds the bundle identifier and a list of version and build pairs. Field initialisers run before
 * the constructor body, so the history gets the 1.0 entry and then the current entry, neither
 * null.
 */
using System.Collections;

public class TrackedBundleVersionInfo
{
	public TrackedBundleVersionInfo() {}
	public TrackedBundleVersionInfo(string v, int b)
	{
		version = v;
		build = b;
	}

	public string version;
	public int build;
}

public class TrackedBundleVersion
{
	public static readonly string bundleIdentifier = "com.telbetor.jumpcar";
	
	
	/// <summary>
	/// Entries must be cast back to TrackedBundleVersionInfo when read.
	/// </summary>
	public ArrayList history = new ArrayList();
	
	public TrackedBundleVersion()
	{
		history.Add(Version_1_0);
		history.Add(current);
	}

	public static readonly TrackedBundleVersionInfo Version_1_0 = new TrackedBundleVersionInfo("1.0", 0);

	public TrackedBundleVersionInfo current = new TrackedBundleVersionInfo("1.0", 0);
}
