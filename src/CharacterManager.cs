/*
 * Holds the two character avatars of a scene (the player's current one and the opposite one),
 * their outfits, and the face rendering they share: FaceRender draws the face segments, shown
 * on a UV reference object, into a character's render texture through the face camera.
 */
using FuzzNetClient.Store.Core;
using UnityEngine;

public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
	public CharacterHandler CurrentCharacterHandler
	{
		get
		{
			return this.m_CurrentCharacterHandler;
		}
	}

	public CharacterHandler OppositCharacterHandler
	{
		get
		{
			return this.m_OppositCharacterHandler;
		}
	}

	/// <summary>
	/// 0 for Hugo and 1 for Hugolina, from the current character's name; 0 when there is none.
	/// </summary>
	public int CharacterIndex
	{
		get
		{
			return (this.m_CurrentCharacterHandler != null) ? this.m_CurrentCharacterHandler.CharacterIndex : 0;
		}
	}

	public int OpposingCharacterIndex
	{
		get
		{
			return (this.m_OppositCharacterHandler != null) ? this.m_OppositCharacterHandler.CharacterIndex : 0;
		}
	}

	/// <summary>
	/// Indexed by CharacterIndex.
	/// </summary>
	public string[] CharacterNames
	{
		get
		{
			return this.m_CharacterNames;
		}
	}

	public string CurrentOutfit
	{
		get
		{
			return this.m_CurrentOutfit;
		}
	}

	public string OppositOutfit
	{
		get
		{
			return this.m_OppositOutfit;
		}
	}

	/// <summary>
	/// The UV reference object of that name, or null.
	/// </summary>
	public GameObject FindUVRefrence(string pName)
	{
		for (int i = 0; i < this.m_UVRefrences.Length; i++)
		{
			if (this.m_UVRefrences[i] != null && this.m_UVRefrences[i].name == pName)
			{
				return this.m_UVRefrences[i];
			}
		}
		return null;
	}

	public void FaceRender(RenderTexture pTarget)
	{
		this.m_FaceCamera.targetTexture = pTarget;
		this.m_FaceCamera.Render();
	}

	[SerializeField]
	private CharacterHandler m_CurrentCharacterHandler;

	[SerializeField]
	private CharacterHandler m_OppositCharacterHandler;

	[SerializeField]
	private string m_CurrentOutfit = string.Empty;

	[SerializeField]
	private string m_OppositOutfit = string.Empty;

	[SerializeField]
	private string[] m_CharacterNames = new string[] { "Hugo", "Hugolina" };

	[SerializeField]
	private GameObject[] m_UVRefrences = new GameObject[0];

	/// <summary>
	/// Sees only the UV reference layer.
	/// </summary>
	[SerializeField]
	private Camera m_FaceCamera;

	/// <summary>
	/// Dresses the current character in the bought outfit, which is named as its store item, and
	/// names the character after it.
	/// </summary>
	public void EquipStoreItem(StoreItem pItem)
	{
		this.m_CurrentOutfit = pItem.Name;
		if (this.m_CurrentCharacterHandler != null)
		{
			this.m_CurrentCharacterHandler.ChangeItem(pItem.Name);
			this.m_CurrentCharacterHandler.CharacterName = pItem.Name;
		}
	}
}
