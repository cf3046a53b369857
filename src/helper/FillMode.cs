namespace org.torletix.controls.helper
{
    /// <summary>
    /// filling combobox
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// data only
        /// </summary>
        DataOnly,
        /// <summary>
        /// insert an empty item on position 0
        /// </summary>
        InsertEmptyItem
    }

#pragma warning disable S101 // Types should be named in PascalCase
    /// <summary>
    /// Handler signature for events that carry an IntegerEventArgs.
    /// </summary>
    public delegate void IntegerEventHandler(object sender, IntegerEventArgs e);
    /// <summary>
    /// Internal, so only this assembly can use this predicate over a single object.
    /// </summary>
    internal delegate bool MatcherDelegate(object compareObject);
#pragma warning restore S101 // Types should be named in PascalCase
}
