/*
 * Static helpers that pause and resume by ramping Time.timeScale, and that wait in wall-clock
 * time, which keeps running while the scale is zero. startTime runs one coroutine on the given
 * MonoBehaviour that changes the scale by timeCrease each frame until it reaches 0 or
 * originalTimeScale. Any request made while that coroutine runs is dropped. The wait helpers and
 * WaitData compare DateTime.Now with a deadline.
 */
using UnityEngine;
using System.Collections;
using System;





    public class StartStopTime : YieldInstruction
    {
        /// <summary>
        /// -1 means not yet captured. It is taken on the first ramp only and never reset, so
        /// later pauses keep that first value.
        /// </summary>
        public static float originalTimeScale = -1;
        /// <summary>
        /// This is the per-frame change to Time.timeScale; its sign decides between slowing down
        /// and speeding up.
        /// </summary>
        public static float timeCrease = 0;
        public static Coroutine oldCoroutine = null;

        static IEnumerator startTime()
        {

            yield return 0;
            while (true)
            {
                // Slowing from 1 at 0.05 per frame takes about 20 frames; the step that would
                // reach zero or less sets 0 and ends the ramp.
                if (timeCrease < 0)
                {
                    if (Time.timeScale + timeCrease > 0)
                    {
                        Time.timeScale += timeCrease;
                    }
                    else
                    {
                        Time.timeScale = 0;
                        break;
                    }
                }
                else if (Time.timeScale + timeCrease < originalTimeScale)
                {
                    Time.timeScale += timeCrease;
                }
                else
                {
                    Time.timeScale = originalTimeScale;
                    break;
                }
                yield return 0;
            }
            oldCoroutine = null;
        }

        public static void startTime(bool toStart, MonoBehaviour h)
        {
            if (oldCoroutine != null)
            {
                return;
            }

            if (toStart)
            {
                timeCrease = 0.05f;
                // With no slow-down captured yet, time comes back to the scale it has now, or to 1.
                if (originalTimeScale < 0)
                {
                    originalTimeScale = Time.timeScale == 0 ? 1 : Time.timeScale;
                }
                if (Time.timeScale == 0)
                {
                    Time.timeScale = 0.01f;
                }
            }
            else
            {
                if (originalTimeScale < 0)
                {
                    originalTimeScale = Time.timeScale;
                }

                timeCrease = -0.05f;
            }
            oldCoroutine = h.StartCoroutine(startTime());
        }
        /// <summary>
        /// The deadline is fixed only after the first frame yields, so the wait lasts at least
        /// secToWait plus one frame.
        /// </summary>
        public static IEnumerator WaitForSeconds(float secToWait)
        {
            yield return 0;
            DateTime d = System.DateTime.Now;
            d = d.AddSeconds(secToWait);

            while (System.DateTime.Now < d)
            {
                yield return 0;
            }
        }

        public static long realTimeStart = -1;

        // we use it since time.time does not work if time.timescale is 0
        public static IEnumerable WaitForSecondsGetEnum(float secToWait)
        {
            yield return 0;

            DateTime d = System.DateTime.Now;
            d = d.AddSeconds(secToWait);

            while (System.DateTime.Now < d)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Returns wall-clock seconds since the first call, which sets the starting tick count and
        /// so returns 0.
        /// </summary>
        public static float realTime()
        {
            long t = DateTime.Now.Ticks;

            if (realTimeStart < 0)
            {
                realTimeStart = t;
            }
            t -= realTimeStart;
            double d = (double)t / TimeSpan.TicksPerSecond;
            return (float)d;

        }

    }


    internal class WaitData
    {
        bool started = false;

        public System.DateTime d = System.DateTime.Now;

        /// <summary>
        /// Returns true while waiting. The first call sets the deadline, and the first call after
        /// it has passed returns false and clears started, so the next call begins a new wait.
        /// </summary>
        public bool wait(float secToWait)
        {
            if (!started)
            {
                d = System.DateTime.Now;
                d = d.AddSeconds(secToWait);

                started = true;
            }

            if (System.DateTime.Now < d)
            {
                return true;
            }
            else
            {
                started = false;
                return false;
            }


        }

    }
