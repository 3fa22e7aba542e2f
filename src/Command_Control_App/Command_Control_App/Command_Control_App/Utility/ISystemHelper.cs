namespace CommandControl.Utility
{
    /// <summary>
    /// The platform's default font, for the PDF.
    /// </summary>
    public interface ISystemHelper
    {
        string GetDefaultSystemFont();
    }
}
