/*
 * Seasonal pack promo whose visibility comes from start and end times in the global config instead
 * of the base class's reveal-tick countdown. GetPromoStarted classifies the promo as Off, On or
 * Timed, and GetTimeRemaining and the notification text follow that classification. Only
 * ShouldShowNotification refreshes the classification, so the other methods read whatever type its
 * last call set. Purchases go through StoreManager and end by refreshing the main menu tiles,
 * logging the pack and equipping the item.
 */
using FuzzNetClient;
using FuzzNetClient.Store.Core;

using UnityEngine;

using System;

public class SeasonalPackPromoPopup : PromoPopup
{
    /// <summary>
    /// Localisation key for the notification tile text that GetPromoName returns.
    /// </summary>
    [SerializeField]
    [UILocalisation]
    private string m_NotificationTileText;

    public enum PromoPopupType
    {
        Off = 0,
        On = 1,
        Timed = 2,
    };

    PromoPopupType m_PromoPopupType;

    public PromoPopupType GetPromoPopupType
    {
        get { return m_PromoPopupType; }
    }

    /// <summary>
    /// The localised tile text, or empty while the store item hasn't been found.
    /// </summary>
    public string GetPromoName
    {
        get
        {
            if (m_PromoItem != null)
            {
                return LocalisationManager.Instance.GetLocalisation(m_NotificationTileText);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Refreshes the item and the promo type before deciding. A Timed promo shows only while
    /// GetTimeRemaining is non-negative, and the minus-one-tick result for an ended promo fails
    /// that test.
    /// </summary>
    public override bool ShouldShowNotification()
    {
        GetItemIfNull();
        
        GetPromoStarted();

        switch (m_PromoPopupType)
        {
            case PromoPopupType.Off:
            {
                return false;
            }
            
            case PromoPopupType.On:
            {
                return true;
            }
            
            case PromoPopupType.Timed:
            {
                TimeSpan time = GetTimeRemaining();
                return time.TotalMilliseconds >= 0 ;
            }
        }
        
        return false;
    }

    /// <summary>
    /// On has no countdown and returns zero. Timed returns the time until the configured end, given
    /// in ms since the Unix epoch. An end at or before now, and Off, fall through to minus one
    /// tick.
    /// </summary>
    public override TimeSpan GetTimeRemaining()
    {
      switch (m_PromoPopupType)
        {
            case PromoPopupType.Off:
            {
                break;
            }
            
            case PromoPopupType.On:
            {
                return new System.TimeSpan( 0L );
            }
            
            case PromoPopupType.Timed:
            {
                Int64 lValue = SingletonMonoBehaviour<HTR2GlobalConfig>.Instance.SeasonalPromoEndTime();
                
                DateTime lStartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
                // Milliseconds become ticks: an end value of 1,000 ms adds 10,000,000 ticks, one
                // second past the epoch.
                lStartDateTime = lStartDateTime.AddTicks(lValue * TimeSpan.TicksPerMillisecond);

                if(lStartDateTime > FuzzNetTime.UtcNow )
                {
                    return lStartDateTime.Subtract(FuzzNetTime.UtcNow );
                }
                
                break;
            }
        }
        
        return new System.TimeSpan( -1L );
    }

    public override bool UpdateNotification(GameObject lRoot, UILabel lLabel)
    {
        bool lUpdateNotif = base.UpdateNotification(lRoot, lLabel);
        
        // Text is written only while the tile is visible and a label was given. On shows the promo
        // name with no line limit, and Timed shows a one-line countdown while time remains.
        if(lRoot.activeSelf && lLabel)
        {
            switch (GetPromoPopupType)
            {
                case PromoPopupType.Off:
                {
                    break;
                }
                
                case PromoPopupType.On:
                {
                    lLabel.text = GetPromoName;
                    lLabel.maxLineCount = 0;
                    break;    
                }
                
                case PromoPopupType.Timed:
                {
                  TimeSpan time = GetTimeRemaining();
                  
                  if (time.TotalMilliseconds > 0 )
                  {
                      lLabel.maxLineCount = 1;
                      lLabel.text =TimespanExtension.ToReadableString(GetTimeRemaining(), true, true);
                  }
                  break;    
                }
            }
        }
        
        return lUpdateNotif;
    }
    
    /// <summary>
    /// The type is Off unless the item is found and not owned. A start value of 0 means always On.
    /// A positive value is a start time in ms since the Unix epoch and gives Timed once now is past
    /// it. A negative value or a future start stays Off.
    /// </summary>
    void GetPromoStarted()
    {
        // We don't own it
        if (m_PromoItem != null && false == User.Instance.CheckPurchase(m_PromoItem.ItemId))
        {
            Int64 lValue = SingletonMonoBehaviour<HTR2GlobalConfig>.Instance.SeasonalPromoStartTime();
           
            // Always On
            if(lValue == 0)
            {
                m_PromoPopupType = PromoPopupType.On;
                return;
            }
           
            // Or a Timed
            if(lValue > 0 )
            {
                DateTime lStartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
                lStartDateTime = lStartDateTime.AddTicks(lValue * TimeSpan.TicksPerMillisecond);
                
                if(FuzzNetTime.UtcNow > lStartDateTime )
                {
                     m_PromoPopupType = PromoPopupType.Timed;
                     return;
                }
            }        
        }
        
        m_PromoPopupType = PromoPopupType.Off;
    }
    
    public override void PurchaseProduct()
    {
        StoreManager.Instance.Purchase( m_PromoItem, OnPurchaseComplete );
    }
    
    /// <summary>
    /// Runs the base hide first, then refreshes the main menu notification tiles, logs the pack
    /// name and equips the bought item.
    /// </summary>
    protected override void OnPurchaseComplete( StoreItem item )
    {
        base.OnPurchaseComplete( item );
        
        UISingletonScreen<MainMenuScreen>.Instance.UpdateNotificationTiles();
        
		MetricsManager.LogEventWithParameters( "Purchase", new System.Collections.Generic.Dictionary<string, string>(){ { "Pack", m_PromoItem.Name } } );

        SingletonMonoBehaviour<CharacterManager>.Instance.EquipStoreItem( item );
    }
}
