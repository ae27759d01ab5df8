/*
 * The tutorial that walks a new player through a first purchase; its completion is kept in the
 * user settings under PurchaseTutorialComplete.
 */
using UnityEngine;
public class PurchaseTutorial : UISingletonScreen<PurchaseTutorial>
{
	protected override string m_ScreenName
	{
		get
		{
			return "PurchaseTutorial";
		}
	}

	public bool IsTutorialComplete()
	{
		bool lComplete;
		SingletonMonoBehaviour<User>.Instance.GetSetting("PurchaseTutorialComplete", out lComplete);
		return lComplete;
	}

	/// <summary>
	/// Darkens the screen around the button the tutorial points at.
	/// </summary>
	public GameObject blackoutPrefab;

	/// <summary>
	/// The button the tutorial points at; SetupTutorialUI shows a copy of it (clone) over the
	/// blackout.
	/// </summary>
	[SerializeField]
	private GameObject m_TutorialButton;

	/// <summary>
	/// The tutorial's steps, shown one at a time.
	/// </summary>
	[SerializeField]
	private GameObject[] m_Steps;

	private int m_Step;

	public GameObject clone { get; private set; }

	public void SetupTutorialUI()
	{
		blackoutPrefab.SetActive(true);
		if (clone == null)
		{
			clone = Instantiate(m_TutorialButton);
			clone.transform.parent = blackoutPrefab.transform.parent;
		}
		m_Step = -1;
		NextStep();
	}

	/// <summary>
	/// Shows the next step; after the last one the tutorial is complete and closes.
	/// </summary>
	public void NextStep()
	{
		m_Step++;
		for (int i = 0; i < m_Steps.Length; i++)
		{
			m_Steps[i].SetActive(i == m_Step);
		}
		if (m_Step >= m_Steps.Length)
		{
			SingletonMonoBehaviour<User>.Instance.SetSetting("PurchaseTutorialComplete", 1);
			blackoutPrefab.SetActive(false);
			Destroy(clone);
			HideMenu();
		}
	}
}
