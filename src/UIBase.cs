/*
 * Base of the UI root singleton.
 */
using UnityEngine;

public class UIBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
}
