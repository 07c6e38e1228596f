namespace LanraRen.BloodlessGame.Options
{
    /// <summary>
    /// An options menu entry whose value is saved under Key. Setting Value applies the option;
    /// Default is used while nothing is saved.
    /// </summary>
    public interface ITypedOption<T>
    {
        string Key { get; }
        T Default { get; }
        T Value { get; set; }
    }
}
