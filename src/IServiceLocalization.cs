namespace MiroLor.Blitz
{
    /// <summary>
    /// The services set Localization.language when they are created.
    /// </summary>
    public interface IServiceLocalization
    {
    }
}
