/*
 * Maps each EventTypeEnum value to a display name by its integer index; for example, value 2 gives
 * "LeftWalk".
 */
namespace Solleren
{
    internal static class EventTypeEnumExt
    {
        static string[] Names = new[]
        {
            "Bound",
            "RightWalk",
            "LeftWalk",
            "Star"
        };

        public static string DisplayName(this EventTypeEnum eventTypeEnum)
        {
            return Names[(int)eventTypeEnum];
        }
    }
}
