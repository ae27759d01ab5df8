/*
 * Measures the time between play sessions and logs it as a "TimeBetweenSessions" analytics event,
 * sorted into a range label. A check coroutine runs on start and on each resume. It waits until
 * User and MetricsManager exist, then compares the current local tick count with the tick saved in
 * user settings. The saved tick is replaced only when a session is logged or on first launch, so
 * resumes under the threshold keep measuring from the earlier session start.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Collections;

public class LastPlayedHelper : SingletonMonoBehaviour<LastPlayedHelper>
{
	const string PREFS_KEY = "LastPlayHelperTick";
    
    /// <summary>
    /// Set while the check coroutine runs, so Start and a resume cannot begin a second check that
    /// overlaps the first.
    /// </summary>
    bool m_LogActive = false;
    int m_MinimumIntervalMinutes = 5;

    void Start()
    {
        if( !m_LogActive )
            StartCoroutine( _RunCheck() );
    }

    void OnApplicationPause( bool lPaused )
    {
        if( User.Instance != null && !lPaused && !m_LogActive )
        {
            StartCoroutine( _RunCheck() );                
        }
    }

    IEnumerator _RunCheck()
    {
        m_LogActive = true;

        while( User.Instance == null || MetricsManager.Instance == null)
            yield return null;

        // Check to see how much time has passed since the last time we logged a time tick .
        // Needs to be Long format, since we're holding more than an int size for ticks.
        // If time elapsed is more than our criteria, fire off an event.

        long lPrefTick = 0;            
      
        if( User.Instance.GetSetting( PREFS_KEY, out lPrefTick ) )
        {                               
            long lDiff = DateTime.Now.Ticks - lPrefTick;
        
            // The threshold in ticks is 5 minutes × 600,000,000 ticks per minute = 3,000,000,000,
            // which is past int range, so the minutes are cast to long first.
            if( lDiff > (long)m_MinimumIntervalMinutes * TimeSpan.TicksPerMinute )
            {
                // lDiff is divided as a long, so partial minutes are dropped before the range
                // label is chosen.
                MetricsManager.LogGoogleEvent("TimeBetweenSessions", _GetBucketForInterval( Mathf.FloorToInt((float)(lDiff / TimeSpan.TicksPerMinute) ) ), 1);
                                
                User.Instance.SetSetting( PREFS_KEY, DateTime.Now.Ticks );
            }
            else
            {
                DebugLog( "Time between sessions is under the threshold to be considerd a new session.");
            }
        }
        else
        {
            DebugLog( "First launch detected, will caluclate session interval on next launch/resume.");
            User.Instance.SetSetting( PREFS_KEY, DateTime.Now.Ticks );
        }

        m_LogActive = false;
    }

    /// <summary>
    /// Maps minutes to a label. 600 minutes is 10 hours and gives "Within 12 Hours". 1,800 minutes
    /// is 30 hours, or 1.25 days, so the loop stops at i = 2 and gives "Within 2 Days".
    /// </summary>
    string _GetBucketForInterval( int lMinutes )
    {
        float hours = (float)lMinutes/ 60;
        float outDays = hours/24;

        if( hours <= 12 )
        {
            return "Within 12 Hours";
        }
        else if( outDays < 8 )
        {
            for( int i=1; i <= 7; i++ )
            {
                if( outDays < i )
                {
                    return "Within " + i + " Days";
                }
            }            
        }    
        return "Greater than 1 Week";
    }

    void DebugLog(string lMessage)
    {
    }
}
