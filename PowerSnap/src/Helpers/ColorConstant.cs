namespace PowerSnap.Helpers
{
    /// <summary>
    /// Colours set from code.
    /// </summary>
    public static class ColorConstant
    {
        public const string FingerprintImageFadedColor = "#808080";
    }
}
