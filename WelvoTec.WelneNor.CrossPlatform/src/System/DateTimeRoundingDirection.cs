namespace System
{
    /// <summary>
    /// Declared in the System namespace, so it is visible wherever System is imported.
    /// </summary>
    public enum DateTimeRoundingDirection
    {
        /// <summary>
        ///     Favour rounding up (64 rounds to 70 with a granularity of 10).
        /// </summary>
        Up = 0,

        /// <summary>
        ///     Favour rounding down (64 rounds to 60 with a granularity of 10).
        /// </summary>
        Down = 1,
    }
}
