namespace DortaVan.Droid
{
    /// <summary>
    /// The app's table of hidden strings did not come with the sources: nothing is decoded, each id comes back as the
    /// marker "#id", which names no property and no library.
    /// </summary>
    public static class StringLookup
    {
        public static string Lookup(int id) => "#" + id;
    }
}
