/*
 * A group row as the server sends it: VirtualGroup, SL, Message.
 */
namespace CommandControl.Models
{
    public class VirtualGroupModel
    {
        public string VirtualGroup { get; set; }
        public string SL { get; set; }
        public string Message { get; set; }
    }
}
