// Stand-in for the ResourceMan asset loader: the game's settings, naming the folder its assets live under.
namespace ResourceMan
{
	public interface IResManSettings
	{
		string GetResourcesRoot();
	}
}
