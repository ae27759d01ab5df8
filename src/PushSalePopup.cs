/*
 * Push-sale popup that asks for confirmation before closing and marks the active sale as seen
 * whenever it closes.
 */
using UnityEngine;
public class PushSalePopup : SalePopupBase<PushSalePopup>
{

	protected override string m_ScreenName
	{
		get
		{
			return "PushSale";
		}
	}

    public override void HideMenu()
    {
        base.HideMenu();
        // The sale is marked seen only while PushSaleMgr still holds an active sale.
        if(PushSaleMgr.Instance.activeSale != null)
            PushSaleMgr.Instance.MarkAsSeen();
    }

    public void TryHideMenu()
    {
        // Only the yes answer closes the popup; the no callback does nothing.
        Message.Instance.DisplayYesNoMessage( LocalisationManager.Instance.GetLocalisation( LocalisationEnum.PushSale_Confirm_Title.ToString() ),
            LocalisationManager.Instance.GetLocalisation( LocalisationEnum.PushSale_Confirm_Message.ToString() ), () =>
            {
                HideMenu();
            },()=>{},null);

        return;
    }
}
