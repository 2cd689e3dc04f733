// Stand-in for the program's hidden string lookup, which ErrorResponder.LookupResource calls. It is
// compiled into the program and gives back a placeholder that names the id, such as "[880]", never a
// message text.
namespace ErrorReporting
{
    internal class ServiceLocator
    {
        internal static class Resources
        {
            internal static string GetString(int id)
            {
                return "[" + id + "]";
            }
        }
    }
}
