/*
 * An Entry subclass with no members of its own; it behaves as Entry.
 */
using Xamarin.Forms;

namespace CommandControl.Control
{
    public class CustomEntry : Entry
    {
    }
}
