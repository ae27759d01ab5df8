// Stand-in for the ResourceMan asset loader: marks a string field as the path of an asset of a category.
using System;

namespace ResourceMan
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ResManAssetAttribute : Attribute
	{
		public ResManAssetAttribute(string pCategory, string pSubFolder, object pA, object pB, object pC)
		{
		}
	}
}
