/*
 * Base for store-pack promo popups that the message manager queues and shows for a limited time.
 * ReadyToDisplayMessage and ShouldShowNotification look up the configured store item lazily and
 * stop offering it once the player owns it. ShowMenu stores a first-reveal tick in the user
 * settings, fills in the price, rewards and title, switches the store location to Popup and starts
 * a coroutine that redraws the countdown. HideMenu restores the store location and stops that
 * coroutine. The countdown runs for m_PromoHours from the stored reveal tick, and that tick is
 * deleted whenever a different day of the year is seen, so the window restarts each day.
 * Subclasses carry out the actual purchase.
 */
using FuzzNetClient.Store.Core;
using UnityEngine;
using System.Collections;
using FuzzNetClient.MiderelTrollRace2.StoreItems;
using FuzzNetClient;
using FuzzNetClient.Store.InAppPurchasing;


public class PromoPopup : UIScreen, MessageScreens.IMessage
{
    /// <summary>
    /// When m_PromoEnabled is false, GetItemIfNull and CreateMessage do nothing and
    /// ReadyToDisplayMessage returns false unless a test message forced it.
    /// </summary>
    [Header( "-= Setup =-" ) ]

    [SerializeField]
    protected bool m_PromoEnabled = true;

    /// <summary>
    /// m_PromoHours is the length of the countdown, measured from the first reveal; zero makes
    /// ShouldShowNotification ignore the timer.
    /// </summary>
    [SerializeField]
    protected float m_PromoHours = 4.0f;

    [SerializeField]
    protected string m_PanelName = string.Empty;

    /// <summary>
    /// The store front and item ID are passed to StoreManager to find the promoted StoreItem.
    /// </summary>
    [SerializeField]
    protected string m_PromoStoreFront = "BoostIAP";

    [SerializeField]
    protected string m_PromoItemID = "StarterPack";

    /// <summary>
    /// Localisation key for the title label.
    /// </summary>
    [SerializeField]
    protected string m_TitleString = "StarterPackPromo";

    // The type in messageoptions, for CreateMessage (via MessageManager, which doesn't pass any local data to the popup)
    [SerializeField]
    protected string m_MessageType = "StarterPackPromo";

    // The key for reveal, used when incrementing the appropriate promo's player pref
    [SerializeField]
    protected string m_FirstRevealTick = "StarterPromoRevealTick";

    // The key to track a previous day for display purposes
    [SerializeField]
    protected string m_LastMenuDay = "StarterPromoLastMenuDay";

    /// <summary>
    /// Passed unchanged to FacebookReward.PopulateGrid when the reward grid is filled.
    /// </summary>
    [SerializeField]
    protected string m_ItenNameExtention = string.Empty;

    [SerializeField]
    [Header( "-= Popup Specific =-" ) ]
    protected UILabel m_PriceLabel = null;

    [SerializeField]
    protected UILabel m_ABLabel = null;

    [SerializeField]
    protected UILabel m_TimerLabel = null;

    [SerializeField]
    protected UIGrid m_Grid = null;

    [SerializeField]
    protected UILabel m_TitleLabel = null;

    [SerializeField]
    protected GameObject m_BuyButton = null;

    [SerializeField]
    protected GameObject m_RewardTile = null;

    /// <summary>
    /// Set by ShowMenu; it is false when the first cost has an unknown type or its store price
    /// label couldn't be fetched, and then OnPurchasePressed shows a connectivity error instead of
    /// buying.
    /// </summary>
    protected bool m_IsValidPrice = false;

    protected bool m_IsGroupA = false;

    /// <summary>
    /// Cached by GetItemIfNull; it stays null while the lookup fails or the promo is disabled.
    /// </summary>
    protected StoreItem m_PromoItem;

    /// <summary>
    /// The store location that was active before ShowMenu switched it to Popup; HideMenu restores
    /// it.
    /// </summary>
    private StoreManager.StoreLocation m_PreviousStoreLocation;

    /// <summary>
    /// Rewrites the countdown label every tenth of a second while the popup is shown. It is started
    /// and stopped by name, which Unity requires for a coroutine started with a string.
    /// </summary>
    protected IEnumerator _Tick()
    {
        while ( true )
        {
            if ( m_TimerLabel != null )
            {
                m_TimerLabel.text = GetTimeRemaining().ToReadableString( true, true );
            }

            yield return new WaitForSeconds( 0.1f );
        }
    }

    public void MessageSetup( MessageScreens.MessageManager.MessageData pMsg )
    {
        
    }

    /// <summary>
    /// Set by OnTestMessage to force the next ReadyToDisplayMessage to succeed, and cleared again
    /// in ShowMenu.
    /// </summary>
    protected bool m_SkipConditions = false;
    public void OnTestMessage( out System.Object pMessageData )
    {
        // Force the promo to display
        m_SkipConditions = true;
        pMessageData = null;
    }

    /// <summary>
    /// A forced test always passes and a disabled promo never shows; otherwise the promo is ready
    /// when the store item is found and not yet owned.
    /// </summary>
    public virtual bool ReadyToDisplayMessage( )
    {
        if ( m_SkipConditions )
        {
            return true;
        }

        // if we're not enabled, bale
        if ( false == m_PromoEnabled )
        {
            return false;
        }

        DebugLog( "Processing conditions." );

        bool lReady = false;

        // reset if not the same day as last login
        int lDayOfYear = -1;
        int lTodaysDayOfYear = System.DateTime.Now.DayOfYear;
        User.Instance.GetSetting( m_LastMenuDay, out lDayOfYear );
        // A missing setting leaves -1 and counts as a new day. Deleting the reveal tick makes the
        // next ShowMenu stamp a fresh one, so the countdown restarts.
        if ( lDayOfYear == -1 || lDayOfYear != lTodaysDayOfYear )
        {
            User.Instance.SetSetting( m_LastMenuDay, lTodaysDayOfYear );
            User.Instance.DeleteKey( m_FirstRevealTick );
        }

        // check we have valid data
        GetItemIfNull();

        // do we own it? no show
        if ( m_PromoItem != null && false == User.Instance.CheckPurchase( m_PromoItem.ItemId ) )
        {
            lReady = true;

            // check if the first reveal has happened
            System.TimeSpan lTime = GetTimeRemaining();
            long lTick;
            if ( m_PromoHours == 0 || false == User.Instance.GetSetting( m_FirstRevealTick, out lTick ) )
            {
                DebugLog( "Initial reveal not occurred, we can use the dispaly lag as is." );
            }
            else
            {
                // recalculate display
                DebugLog( "First reveal has occured, are we within the time limit? seconds: " + lTime.TotalSeconds );
                if ( lTime.TotalSeconds <= 0 )
                {
                    DebugLog( "No more time left, cancel the display flag." );
                    lReady = false;
                }
            }
        }

        return lReady;
    }

    protected virtual void DebugResetPlayerPrefs()
    {
        User.Instance.DeleteKey( m_FirstRevealTick );
        User.Instance.DeleteKey( m_LastMenuDay );
    }



    /// <summary>
    /// True while the timer still runs (or m_PromoHours is zero) and the found item isn't owned.
    /// Before the first reveal the remaining time is zero, so a timed promo gets no notification
    /// until it has been shown once.
    /// </summary>
    public virtual bool ShouldShowNotification()
    {
        GetItemIfNull();

        bool bIsWithinTimeLimit = ( m_PromoHours == 0 || ( 1 ) != 0 && GetTimeRemaining().TotalMilliseconds > 0 );

        return bIsWithinTimeLimit && m_PromoItem != null && false == User.Instance.CheckPurchase( m_PromoItem.ItemId );
    }

    /// <summary>
    /// Shows or hides lRoot to match ShouldShowNotification and returns true only when its active
    /// state changed. lLabel is left for overrides to fill.
    /// </summary>
    public virtual bool UpdateNotification( GameObject lRoot, UILabel lLabel )
    {
        var lUpdateNotif = false;

        if ( lRoot.activeSelf != ShouldShowNotification() )
        {
            lRoot.SetActive( ShouldShowNotification() );
            lUpdateNotif = true;
        }

        return lUpdateNotif;
    }

    public virtual void OnMessageManagerWillShow()
    {

    }

    protected override string m_ScreenName
    {
        get
        {
            return m_PanelName;
        }
    }

    public override void ShowMenu()
    {
        // Remember the current store location before this popup overrides it, so HideMenu can put
        // it back.
        m_PreviousStoreLocation = StoreManager.Instance.ActiveStoreLocation;

        long tick;
        // The tick is written only when it is absent, so reopening the popup keeps counting from
        // the first showing.
        if ( false == User.Instance.GetSetting( m_FirstRevealTick, out tick ) )
        {
            User.Instance.SetSetting( m_FirstRevealTick, System.DateTime.Now.Ticks );
        }

        User.Instance.SetSetting( m_LastMenuDay, System.DateTime.Now.DayOfYear );

        GetItemIfNull();

        if (m_PromoItem!=null)
        {
            m_IsValidPrice = true;

            // Only the first cost decides the price shown. A real-money cost uses the store's
            // localised price and may mark the price invalid, gem and coin costs show their
            // amount, and any other type makes the price invalid.
            if ( m_PromoItem.Costs[0] is InAppPurchaseCost )
            {
                if ( m_PriceLabel != null )
                {
                    string lPriceString = string.Empty;

                    m_IsValidPrice = StoreManager.GetLabelCostOfItem( m_PromoItem.Costs[0] as InAppPurchaseCost, out lPriceString );


                    if ( m_PriceLabel != null )
                    {
                        m_PriceLabel.text = lPriceString;
                    }
                }
            }
            else if ( m_PromoItem.Costs[ 0 ] is GemPackage )
            {
                if ( m_PriceLabel != null )
                {
                    m_PriceLabel.text = (m_PromoItem.Costs[ 0 ] as GemPackage).decryptedGems.ToString();
                }
            }
            else if ( m_PromoItem.Costs[ 0 ] is CoinPackage )
            {
                if ( m_PriceLabel != null )
                {
                    m_PriceLabel.text = (m_PromoItem.Costs[ 0 ] as CoinPackage).decryptedCoins.ToString();
                }
            }
            else
            {
                m_IsValidPrice = false;
            }

            if ( m_IsValidPrice )
            {
                m_BuyButton.SetActive( true );
            }

            if (m_Grid!=null)
            {
                FacebookReward.Instance.PopulateGrid( m_Grid.gameObject, m_PromoItem, m_RewardTile, m_ItenNameExtention );
            }

            if ( m_ABLabel != null )
            {                    
                int lPercentSaving = 80;

                // The localised SavePercent text, with its line breaks turned into spaces, is used
                // as a format string with lPercentSaving as the argument.
                m_ABLabel.text = string.Format( LocalisationManager.Instance.GetLocalisation( LocalisationEnum.SavePercent.ToString() ).Replace( '\n', ' ' ), lPercentSaving );
            }

            if (m_TitleLabel!=null)
            {
                m_TitleLabel.text = LocalisationManager.Instance.GetLocalisation( m_TitleString );
            }
        }
        else
        {
            DebugLog( "Unable to locate item: " + m_PromoStoreFront + " - " + m_PromoItemID );
        }

        // The store location stays Popup until HideMenu restores the saved one.
        StoreManager.Instance.ActiveStoreLocation = StoreManager.StoreLocation.Popup;

        StartCoroutine( "_Tick" );
        // Clear the test override so that only this one showing skips the conditions.
        m_SkipConditions = false;
        base.ShowMenu();
    }

    public override void HideMenu()
    {
        // Guards against a second hide, which would overwrite the store location with the Unknown
        // value stored below.
        if ( false == IsScreenActive )
            return;

        base.HideMenu();
        StopCoroutine( "_Tick" );


        StoreManager.Instance.ActiveStoreLocation = m_PreviousStoreLocation;
        m_PreviousStoreLocation = StoreManager.StoreLocation.Unknown;  // make sure we don't mistakenly set this next time
    }

    /// <summary>
    /// Converts m_PromoHours to ticks and subtracts the ticks elapsed since the stored reveal,
    /// flooring the result at zero; with no stored tick the result is zero.
    /// </summary>
    public virtual System.TimeSpan GetTimeRemaining()
    {
        long tick = 0L;

        if ( User.Instance.GetSetting( m_FirstRevealTick, out tick ) )
        {
            // One ms is 10000 ticks, so 4 hours is 144,000,000,000 ticks. One hour after the
            // reveal, 36,000,000,000 have elapsed, which leaves 108,000,000,000, a three-hour
            // TimeSpan.
            var lMsRemaining = ( long ) ( m_PromoHours * 60 * 60 * 1000 * 10000 ) - ( System.DateTime.Now.Ticks - tick );
            if ( lMsRemaining < 0L )
            {
                lMsRemaining = 0L;
            }
            return new System.TimeSpan( lMsRemaining );
        }

        return new System.TimeSpan( 0L );
    }

    /// <summary>
    /// A span of a day or more uses the localised Days text with the whole-day count. A minute or
    /// less shows only the seconds. Anything in between shows hours and zero-padded minutes: 2 h 5
    /// min gives "2:05" and 45 s gives "45".
    /// </summary>
    public string TimeSpanString(System.TimeSpan span)
    {
        string lTimeString = string.Empty;

        if (span.TotalDays>=1)
        {
            lTimeString = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Days.ToString()), span.Days );
        }
        else
        {
            if ( span.TotalMinutes <= 1 )
            {
                lTimeString = string.Format("{0}", span.Seconds);
            }
            else
            {
                lTimeString = string.Format("{0}:{1:00}", span.Hours + (span.Days * 24), span.Minutes);
            }
        }

        return lTimeString;
    }

    /// <summary>
    /// Looks up the store item only while none is cached and the promo is enabled; a failed lookup
    /// leaves it null and is tried again on the next call.
    /// </summary>
    protected void GetItemIfNull()
    {
         if ( m_PromoEnabled && m_PromoItem == null )
        {
             m_PromoItem = StoreManager.Instance.GetStoreItem( m_PromoItemID, StoreManager.Instance.GetStoreFront( m_PromoStoreFront ) );
        }
    }

    /// <summary>
    /// Queues this promo under m_MessageType when it is enabled and a message manager exists.
    /// </summary>
    public void CreateMessage()
    {
        if ( m_PromoEnabled && MessageScreens.MessageManager.Instance != null )
        {
            MessageScreens.MessageManager.Instance.CreateMessage( m_MessageType );
        }
    }

    /// <summary>
    /// Buy button handler: an invalid price shows the error and connectivity message, otherwise the
    /// subclass's PurchaseProduct runs.
    /// </summary>
    public virtual void OnPurchasePressed()
    {
        if ( false == m_IsValidPrice )
        {
            Message.Instance.DisplaySimpleMessage( LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Error_Title.ToString() ), LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Error_Connectivity.ToString() ), null, null );
        }
        else
        {
            PurchaseProduct();
        }
    }

    /// <summary>
    /// Empty here; subclasses start the purchase and send the result to OnPurchaseComplete.
    /// </summary>
    public virtual void PurchaseProduct()
    {

    }

    /// <summary>
    /// Closes the popup after a purchase; overrides call this first and then add their own
    /// follow-up.
    /// </summary>
    protected virtual void OnPurchaseComplete( StoreItem item )
    {
        DebugLog( "OnPurchaseComplete" );
        HideMenu();
    }

    protected void DebugLog( string lMessage )
    {

    }

    /// <summary>
    /// Explicit interface property that forwards to the screen's own IsScreenActive.
    /// </summary>
    bool MessageScreens.IMessage.IsScreenActive
    {
        get
        {
            return IsScreenActive;
        }
    }
}
