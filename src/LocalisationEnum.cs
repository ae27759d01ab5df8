/*
 * Localisation keys the code names; each member's name is its key in the strings file.
 */
public enum LocalisationEnum
{
	SavePercent,
	Days,
	Error_Title,
	Error_Connectivity,
	Error_NoStoreData,
	PushSale_Confirm_Title,
	PushSale_Confirm_Message,
	HiScore,
	Signpost_BossUnlocked,
	Signpost_DailyWord,
	Signpost_BossLocked,
	Collect
}
