namespace LanraRen.Basics
{
    /// <summary>
    /// For v1 we don't organize ecosystem by layers anymore.
    /// Keeping this for future storage needs
    /// </summary>
    public class DummyFolderSelector : IFolderSelector
    {
        /// <summary>
        /// An empty name keeps files at the storage root.
        /// </summary>
        public string FolderName => string.Empty;
    }
}
