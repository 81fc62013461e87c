namespace IAStorUtil
{
    public static class HelperParameters
    {
        /// <summary>
        /// Below this, a length in device-independent pixels counts as zero.
        /// </summary>
        public const double ToleranceDeltaValue = 0.0001;
    }
}
