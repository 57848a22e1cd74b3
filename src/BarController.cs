/*
 * Drives a bar's x scale from static progress values shared by every instance, tweening each frame
 * toward deviation / deviationLimit over 2 s. Deviation and DeviationLimit are both stored
 * relative to DeviationPreviousLimit, so the bar shows progress within the current span. Reaching
 * the end of the span starts the LEVEL_UP event.
 */
using UnityEngine;

namespace Solleren
{
    public class BarController : MonoBehaviour
    {
        static double deviation;
        static double deviationLimit = 1;
        static double deviationPreviousLimit = 1;

        void Start()
        {

        }

        void Update()
        {
            iTween.ScaleUpdate(gameObject, iTween.Hash("x", (deviation) / (deviationLimit), "time", 2.0f, "easetype", "easeInQuad"));
        }

        public double Deviation
        {
            get
            {
                return deviation;
            }
            set
            {
                if (value > -1)
                {
                    // Take a previous limit of 1 and a limit of 1. Setting 2.5 gives 1.5, which
                    // reaches the limit, so deviation is clamped to 1 and LEVEL_UP starts. Setting
                    // 1.4 stores 0.4. Values of -1 or below are ignored.
                    if (deviationLimit <= value - DeviationPreviousLimit)
                    {
                        deviation = DeviationLimit;
                        EventManager.instance.EventStart(EventManager.EventTypeEnum.LEVEL_UP);
                    }
                    else
                    {
                        deviation = value - DeviationPreviousLimit;
                    }
                }
            }
        }

        public double DeviationLimit
        {
            get
            {
                return deviationLimit;
            }
            set
            {
                if (value > -1)
                {
                    // Stored as a span above the current previous limit: with a previous limit of
                    // 10, setting 25 stores 15, so the previous limit has to be set first.
                    deviationLimit = value - DeviationPreviousLimit;
                }
            }
        }

        public double DeviationPreviousLimit
        {
            get
            {
                return deviationPreviousLimit;
            }
            set
            {
                if (value > -1)
                {
                    deviationPreviousLimit = value;
                }
            }
        }
    }
}
