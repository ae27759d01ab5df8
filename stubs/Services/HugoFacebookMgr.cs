// Stand-in for the Facebook sign-in service: not logged in unless m_LoggedIn is set; no account unless m_HasAccount is set.
public class HugoFacebookMgr : SingletonMonoBehaviour<HugoFacebookMgr>
{
	public bool m_LoggedIn;

	public bool m_HasAccount;

	public bool IsLoggedIn()
	{
		return m_LoggedIn;
	}

	public bool HasFacebookAccount()
	{
		return m_HasAccount;
	}
}
