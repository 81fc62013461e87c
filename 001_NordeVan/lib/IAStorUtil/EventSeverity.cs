namespace IAStorUtil
{
    /// <summary>
    /// Severity of a storage event. Info and Information are one value.
    /// </summary>
    public enum EventSeverity
    {
        Success,
        Information,
        Info = Information,
        Warning,
        Error
    }
}
