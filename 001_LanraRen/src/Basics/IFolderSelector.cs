namespace LanraRen.Basics
{
    /// <summary>
    /// For v1 we don't organize ecosystem by layers anymore.
    /// Keeping this for future storage needs
    /// </summary>
    public interface IFolderSelector
    {
        /// <summary>
        /// Folder name used for storage; may be empty.
        /// </summary>
        string FolderName { get; }
    }
}
