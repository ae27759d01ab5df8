// Stand-in for the maker's BrivaRo adverts library: how the display of an advert ended.
namespace BrivaRo.Adverts
{
	public enum AdvertDisplayResult
	{
		Success,
		Failed
	}
}
