namespace Solleren
{
    /// <summary>
    /// The player's animations; the order matches the names in EventTypeEnumExt.
    /// </summary>
    public enum EventTypeEnum
    {
        BOUND,
        RIGHTWALK,
        LEFTWALK,
        STAR
    }
}
