/*
 * Fires UnityEvents pinned to times as an external clock moves across them. EventTimeline keeps a
 * time-sorted copy of the events, a position kept within 0..Length and the last unwrapped time.
 * UpdateTime turns each new time into forward or backward moves through AddTimeClamped, which
 * invokes every event in the span swept. Clamping modes stop at the ends, Loop splits moves at the
 * boundaries and wraps, and PingPong or other modes fire nothing. The first UpdateTime after
 * construction or Reset only positions the timeline.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace EventTimelines
{
    [Serializable]
    public class EventData
    {
        /// <summary>
        /// Events with a time outside 0..Length never fire, because every swept span is clamped to
        /// that range.
        /// </summary>
        public float m_Time;
        public UnityEvent m_Event;
    }

    public class EventTimeline 
    {
        private WrapMode m_WrapMode;
        private EventData[] m_Events;
        /// <summary>
        /// Position inside the timeline, kept in 0..Length by AddTimeClamped and the wrap helpers.
        /// </summary>
        private float m_ClampedTime;
        private float m_Length;
        /// <summary>
        /// Unwrapped time last fed in. Loop mode measures each new move from it, while the clamping
        /// modes measure from m_ClampedTime.
        /// </summary>
        private float m_TotalTime;
        private bool m_FirstUpdate;

        public EventTimeline(EventData[] lEvents, WrapMode lWrapMode, float lTotalTime)
        {
            m_WrapMode = lWrapMode;
            m_Length = lTotalTime;
            m_Events = new EventData[lEvents.Length];
            m_FirstUpdate = true;

            // Sorting a copy leaves the caller's array order untouched. AddTimeClamped needs
            // ascending order to stop scanning early.
            Array.Copy(lEvents, m_Events, lEvents.Length);

            Array.Sort(m_Events, this.Comparer);
        }

        public WrapMode WrapMode
        {
            get { return m_WrapMode; }
        }
         
        public float TotalTime
        {
            get { return m_TotalTime; }
        }

        public float Length
        {
            get { return m_Length; }
        }

        public void UpdateTime(float lNewTime)
        {
            if (m_FirstUpdate)
            {
                SetTime(lNewTime);
                m_FirstUpdate = false;
                return;
            }
            switch (m_WrapMode)
            {
                case WrapMode.Default:
                case WrapMode.Once:
                case WrapMode.ClampForever:
                    float lDiff = lNewTime - m_ClampedTime;
                    // Example with Length 5: from 4 to a new time 7, the step 3 clamps to 1.
                    // Events in 4..5 fire and the position stays at 5. A later time of 2 steps
                    // back 3 and fires events in 2..5 in reverse order.
                    AddTimeClamped(Mathf.Clamp(lDiff, -m_ClampedTime, m_Length - m_ClampedTime));
                    m_TotalTime = lNewTime;
                    break;
                case WrapMode.Loop:
                    float lDiff2 = lNewTime - m_TotalTime;
                    if (lDiff2 > 0.0f)
                    {
                        while (true)
                        {
                            float lTimeDelta;
                            // Example with Length 4: at position 3 with a difference of 2.5, the
                            // first step is 1 and fires events in 3..4. The position then wraps to
                            // 0 and a step of 1.5 fires events in 0..1.5.
                            if (lDiff2 + m_ClampedTime > m_Length) // going forward
                            {
                                lTimeDelta = m_Length - m_ClampedTime;
                            }
                            else
                            {
                                lTimeDelta = lDiff2;
                            }
                            AddTimeClamped(lTimeDelta);
                            m_TotalTime += lTimeDelta;
                            lDiff2 -= lTimeDelta;
                            if (m_ClampedTime >= m_Length)
                            {
                                // After wrapping, continue applies what remains from 0. If nothing
                                // remains, the next pass adds zero and then breaks.
                                SetClampedToStart();
                                continue;
                            }

                            if (lDiff2 <= 0.0f)
                            {
                                break;
                            }
                        }
                    }
                    else if (lDiff2 < 0.0f)
                    {
                        while (true)
                        {
                            float lTimeDelta;
                            // Backward mirror of the forward loop: it steps to 0 first, then wraps
                            // to Length and keeps going.
                            if (lDiff2 + m_ClampedTime < 0.0f)
                            {
                                lTimeDelta = -m_ClampedTime;
                            }
                            else
                            {
                                lTimeDelta = lDiff2;
                            }
                            AddTimeClamped(lTimeDelta);
                            m_TotalTime += lTimeDelta;
                            lDiff2 -= lTimeDelta;
                            if (m_ClampedTime <= 0.0f)
                            {
                                SetClampedToEnd();
                            }

                            if (lDiff2 >= 0.0f)
                            {
                                break;
                            }
                        }
                    }
                    break;
                case WrapMode.PingPong:
                default:
                    break;
            }

        }

        /// <summary>
        /// Moving forward, this fires events from old to new time in ascending order. Moving
        /// backward, it fires them from old to new in descending order. Both ends count, so events
        /// at 1, 2 and 3 moving from 1.5 to 3 fire 2 then 3.
        /// </summary>
        private void AddTimeClamped(float lTimeDelta)
        {
            // Near-zero steps are skipped, so feeding the same time again fires nothing.
            if (Mathf.Approximately(lTimeDelta, 0.0f)) return;

            float lTime = Mathf.Clamp(m_ClampedTime + lTimeDelta, 0.0f, m_Length);

            if (lTime > m_ClampedTime)
            {
                for (int i = 0; i < m_Events.Length; i++)
                {
                    if (m_Events[i].m_Time > lTime) break;

                    if (m_Events[i].m_Time >= m_ClampedTime)
                        m_Events[i].m_Event.Invoke();
                }
            }
            else
            {
                // Walks from the last event down to index 0.
                for (int i = m_Events.Length; --i >= 0; )
                {
                    if (m_Events[i].m_Time < lTime) break;
                    if (m_Events[i].m_Time <= m_ClampedTime)
                        m_Events[i].m_Event.Invoke();
                }
            }

            m_ClampedTime = lTime;
        }

        private int Comparer(EventData lFirst, EventData lSecond)
        {
            return lFirst.m_Time.CompareTo(lSecond.m_Time);
        }

        /// <summary>
        /// Only re-arms the first-update flag. Position and total time stay as they are until the
        /// next UpdateTime.
        /// </summary>
        public void Reset()
        {
            m_FirstUpdate = true;
        }

        public void SetTime(float lNewTime)
        {
            m_TotalTime = lNewTime;
            switch (m_WrapMode)
            {
                case WrapMode.Default:
                case WrapMode.Once:
                case WrapMode.ClampForever:
                    m_ClampedTime = Mathf.Clamp(m_TotalTime, 0.0f, m_Length);
                    break;
                case WrapMode.Loop:
                    if (lNewTime > 0.0f)
                    {
                        // C# % keeps the sign of the left side. For Length 5, 7 gives 2, and -2
                        // gives 5 + (-2) = 3. Zero and -5 both land on 5, the end.
                        m_ClampedTime = lNewTime % m_Length;
                    }
                    else
                    {
                        m_ClampedTime = m_Length + lNewTime % m_Length;
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetClampedToStart()
        {
            m_ClampedTime = 0.0f;
        }

        private void SetClampedToEnd()
        {
            m_ClampedTime = m_Length;
        }
    }
}
