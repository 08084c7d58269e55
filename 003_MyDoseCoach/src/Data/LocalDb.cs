namespace MyDoseCoach.Data
{
    public static class LocalDb
    {
        /// <summary>
        /// The medication brand that picks the theme; stored by number in the "currentTheme"
        /// preference.
        /// </summary>
        public enum ProductType
        {
            Generic,
            Soliqua,
            Lantus,
            Neutral,
            Toujeo
        }
    }
}
