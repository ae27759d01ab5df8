/*
 * Small helpers for objects in the hierarchy.
 */
using UnityEngine;

public static class Generic
{
	/// <summary>
	/// Puts pChild under pParent at the parent's origin with unit scale.
	/// </summary>
	public static void ObjectAttach(this Transform pChild, Transform pParent)
	{
		pChild.parent = pParent;
		pChild.localPosition = Vector3.zero;
		pChild.localRotation = Quaternion.identity;
		pChild.localScale = Vector3.one;
	}

	/// <summary>
	/// Sets the layer of pObject and of everything beneath it.
	/// </summary>
	public static void ForceLayer(GameObject pObject, int pLayer)
	{
		pObject.layer = pLayer;
		for (int i = 0; i < pObject.transform.childCount; i++)
		{
			ForceLayer(pObject.transform.GetChild(i).gameObject, pLayer);
		}
	}

	public static void DestroyChildren(Transform pParent)
	{
		for (int i = 0; i < pParent.childCount; i++)
		{
			Object.Destroy(pParent.GetChild(i).gameObject);
		}
	}
}
