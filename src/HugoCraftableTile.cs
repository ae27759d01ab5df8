/*
 * One craftable shown as a tile: its localised name and a count. The caller passes false for
 * pHighlight.
 */
using BrivaRo.Crafting;
using UnityEngine;

public class HugoCraftableTile : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_CountLabel;

	public void Init( Craftable pCraftable, int pCount, bool pHighlight )
	{
		m_NameLabel.text = LocalisationManager.Instance.GetLocalisation( pCraftable.Name );
		m_CountLabel.text = "x" + pCount;
	}
}
