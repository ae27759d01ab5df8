// Stand-in for the maker's client library FuzzNet, server manager: no server is reached, the server type is Local.
namespace FuzzNetClient
{
	public class FuzzNetterManager
	{
		public enum EServerType
		{
			Local,
		}

		public static readonly FuzzNetterManager Instance = new FuzzNetterManager();

		public EServerType ServerType
		{
			get { return EServerType.Local; }
		}
	}
}
