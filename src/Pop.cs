namespace ZendeNex
{
    /// <summary>
    /// A popup dialog; PopOptions keeps the one it belongs to.
    /// </summary>
    public sealed class Pop
    {
    }
}
