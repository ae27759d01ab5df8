/*
 * One craftable shown as a tile: its localised name and a count; pHighlight shows the highlight
 * object when the tile has one.
 */
using BrivaRo.Crafting;
using UnityEngine;

public class HugoCraftableTile : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_CountLabel;

	[SerializeField]
	private GameObject m_Highlight;

	public void Init( Craftable pCraftable, int pCount, bool pHighlight )
	{
		m_NameLabel.text = LocalisationManager.Instance.GetLocalisation( pCraftable.Name );
		m_CountLabel.text = "x" + pCount;
		if ( m_Highlight != null )
		{
			m_Highlight.SetActive( pHighlight );
		}
	}
}
