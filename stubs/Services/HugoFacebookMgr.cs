// Stand-in for the Facebook sign-in service: not logged in and no account unless set.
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
