/*
 * The tutorial that walks a new player through a first purchase; its completion is kept in the
 * user settings under PurchaseTutorialComplete.
 */
public class PurchaseTutorial : UISingletonScreen<PurchaseTutorial>
{
	protected override string m_ScreenName
	{
		get
		{
			return "PurchaseTutorial";
		}
	}

	public bool IsTutorialComplete()
	{
		bool lComplete;
		SingletonMonoBehaviour<User>.Instance.GetSetting("PurchaseTutorialComplete", out lComplete);
		return lComplete;
	}
}
