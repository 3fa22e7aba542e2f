/*
 * One element of the list DownloadGraph parses from the server's JSON.
 */
namespace CommandControl.Models
{
    public class WebviewModel
    {
        public string virtualgroup { get; set; }
        public string value { get; set; }
    }
}
