namespace Solleren
{
    internal static class EventTypeEnumToIntExt
    {
        /// <summary>
        /// The enum's int value, to compare with EventManager.EventTypeVal.
        /// </summary>
        public static int ToInt(this EventManager.EventTypeEnum eventTypeEnum)
        {
            return (int)eventTypeEnum;
        }

        /// <summary>
        /// The enum's int value, to compare with TutorialManager.EventTypeVal.
        /// </summary>
        public static int ToInt(this TutorialManager.EventTypeEnum eventTypeEnum)
        {
            return (int)eventTypeEnum;
        }
    }
}
