namespace CommandControl.Utility
{
    /// <summary>
    /// The folder of the web view's local files (scripts, images), given by the platform.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
