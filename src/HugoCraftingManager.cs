/*
 * Holds the craftable definitions and the pending crafts. NextPending is the pending craft that
 * finishes first (null when none), and GetRemainingTime gives its time left, never below zero.
 */
using System;
using System.Collections.Generic;
using BrivaRo.Crafting;
using UnityEngine;

public class HugoCraftingManager : SingletonMonoBehaviour<HugoCraftingManager>
{
	[Serializable]
	public class PendingCraft
	{
		public DateTime EndTime;
	}

	[SerializeField]
	private List<Craftable> m_Craftables = new List<Craftable>();

	[SerializeField]
	private List<PendingCraft> m_PendingCrafts = new List<PendingCraft>();

	public PendingCraft NextPending
	{
		get
		{
			PendingCraft lNext = null;
			foreach ( PendingCraft lCraft in m_PendingCrafts )
			{
				if ( lNext == null || lCraft.EndTime < lNext.EndTime )
				{
					lNext = lCraft;
				}
			}
			return lNext;
		}
	}

	/// <summary>
	/// Time left on pCraft, or on NextPending when pCraft is null; zero when there is none.
	/// </summary>
	public TimeSpan GetRemainingTime( PendingCraft pCraft )
	{
		PendingCraft lCraft = pCraft ?? NextPending;
		if ( lCraft == null || lCraft.EndTime <= DateTime.UtcNow )
		{
			return TimeSpan.Zero;
		}
		return lCraft.EndTime - DateTime.UtcNow;
	}

	public Craftable FindCraftable( string pName )
	{
		return m_Craftables.Find( pCraftable => pCraftable.Name == pName );
	}

	/// <summary>
	/// "3 x Rare ingredients", or "3 x Rare" in the short form, from the localised format.
	/// </summary>
	public string GetIngredientsRarityString( int pCount, string pRarity, bool pShort )
	{
		return string.Format( LocalisationManager.Instance.GetLocalisation( pShort ? "IngredientsRarityShort" : "IngredientsRarity" ), pCount, pRarity );
	}
}
