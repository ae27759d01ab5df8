/// <summary>
/// Gives ResMan the track resources root folder and defines the core, boss and blockworld theme
/// name constants.
/// </summary>
public class ResManSettings : ResourceMan.IResManSettings
{
    public const string kTrackResourcesRoot = "Assets/Game/Track/Resources";

	public const string kCoreTheme = "Core";
	public const string kBossTheme = "Boss";
	public const string kBlockworldTheme = "Blockworld";

    public string GetResourcesRoot()
    {
        return kTrackResourcesRoot;
    }
}
