namespace DortaVan.Services
{
    /// <summary>
    /// Service to open any document
    /// </summary>
    public interface IFileOpener
    {
        /// <summary>
        /// Opens the specified document
        /// </summary>
        /// <param name="filename">Document to open</param>
        void Open(string filename);
    }
}
