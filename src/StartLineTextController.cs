/*
 * Each frame, chooses what the start-line sign shows from the LetterPickupManager state. It shows
 * boss-unlocked text when today is complete, the daily word and its progress while a word is
 * active, and boss-locked text otherwise. At the end of the frame, either the boss text or the
 * word title and display is visible, never both.
 */
using UnityEngine;

public class StartLineTextController : MonoBehaviour
{
    [SerializeField] private DailyWord3DDisplay dailyWordDisplay;
    [SerializeField] private TextMesh wordTitle;
    [SerializeField] private TextMesh bossText;

    public void Update ()
    {
        bool dailyActive = false;
        if (SingletonMonoBehaviour<LetterPickupManager>.Instance.TodayComplete)
        {
            bossText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Signpost_BossUnlocked);
            dailyActive = false;
        }
        else
        {
            if (SingletonMonoBehaviour<LetterPickupManager>.Instance.WordActive)
            {
                string lWord = SingletonMonoBehaviour<LetterPickupManager>.Instance.CurrentWord;

                dailyWordDisplay.gameObject.SetActive(true);
                dailyWordDisplay.SetWord(lWord);
                dailyWordDisplay.SetWordProgress(SingletonMonoBehaviour<LetterPickupManager>.Instance.Progress);
                wordTitle.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Signpost_DailyWord);
                dailyActive = true;
            }
            else
            {
                bossText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Signpost_BossLocked);
                dailyActive = false;
            }
        }
        // Visibility of all three elements is decided here from dailyActive alone, so each branch
        // above only needs to set text and word data.
        bossText.gameObject.SetActive(!dailyActive);
        dailyWordDisplay.gameObject.SetActive(dailyActive);
        wordTitle.gameObject.SetActive(dailyActive);
    }
}
