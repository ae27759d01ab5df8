/*
 * Names, in the outfit mesh's bone order, the skeleton bones a character's outfit is bound to.
 */
using UnityEngine;

public class OutfitItem : MonoBehaviour
{
	public string[] bones;
}
