/*
 * Shows a currency balance read from the user's settings under the name a subclass supplies, and
 * can count up to newly added amounts. OnEnable, or every frame if m_updateValuesEveryFrame is
 * set, reloads the stored balance. Otherwise IncrementCoinCount starts a two-second count from the
 * shown value to the raised target.
 */
using UnityEngine;

/// <summary>
/// Currency display that counts up to newly added amounts
/// </summary>
public abstract class CurrencyContainerBase : MonoBehaviour
{
	#region constants

	//the time it takes for all new coins to tick up
	const float CoinIncrementTime = 2f;

	#endregion

	#region connections

	[Header("-UI Connections-")]
	public UILabel m_coins;

	#endregion

	#region misc

	[Header("-Misc-")]
	public bool m_updateValuesEveryFrame;
	[SerializeField]
	bool m_PulseOnChange = false;
	[SerializeField]
	TweenScale m_PulseTween;
	#endregion

	#region private

	int _currentCoins;
	int _startCoins;
	int _coinsTarget;
	float _timeRemain;
	#endregion

	protected abstract string m_CurrencyName { get; }

	public abstract void AddCoinsCallback();

	public void OnEnable()
	{
		//the scene has been loaded, populate the coins
		UpdateValues();
	}

	public void Update()
	{
		if (m_updateValuesEveryFrame)
		{
			//continuously update the coin values
			UpdateValues();
		}
		else
		{
			if (_timeRemain > 0)
			{
				//decrement the time till we are done
				_timeRemain -= Time.deltaTime;

				// For example from 100 to 200 with 0.5 seconds left, 1.5 of 2 seconds have passed
				// and the label shows 175.
				_currentCoins = (int)Mathf.Lerp(_startCoins, _coinsTarget,
				(CoinIncrementTime - _timeRemain) / CoinIncrementTime);

				//update the labels
				m_coins.text = _currentCoins.ToString();

				if (_timeRemain <= 0) //time remain is 0 now
				{
					_currentCoins = _coinsTarget;

					//assure we dont reach into negatives
					_timeRemain = 0f;
				}

			}
		}
	}

	private void UpdateValues()
	{

		int lSetNum = 0;

		//get the amount of currency from the User
		SingletonMonoBehaviour<User>.Instance.GetSetting(m_CurrencyName, out lSetNum);
		if (!m_coins.text.Equals(lSetNum.ToString()) && m_PulseTween != null && m_PulseOnChange)
		{
			m_PulseTween.PlayForward();
			m_PulseTween.ResetToBeginning();
		}


		// Resetting the target means a count in progress ends at the stored balance rather than
		// its earlier target.
		_currentCoins = lSetNum;
		_coinsTarget = lSetNum;

		m_coins.text = lSetNum.ToString();
	}
	public void IncrementCoinCount(int i)
	{

		_timeRemain = CoinIncrementTime;

		// Adding during a count raises the target and restarts the two seconds from the value
		// currently shown.
		_coinsTarget += i;
		_startCoins = _currentCoins;
	}
}
