// Stand-in for the Facebook sign-in service: never logged in; no account unless m_HasAccount is set.
public class HugoFacebookMgr : SingletonMonoBehaviour<HugoFacebookMgr>
{
	public bool m_HasAccount;

	public bool IsLoggedIn()
	{
		return false;
	}

	public bool HasFacebookAccount()
	{
		return m_HasAccount;
	}
}
