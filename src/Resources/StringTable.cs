// Stand-in for the string table that holds this library's hidden strings. It decodes nothing:
// every id gives string.Empty, so the methods that build their SQL and messages from it only
// build and run to their own error paths.
namespace Resources
{
    public static class StringTable
    {
        public static string Get(int tnId)
        {
            return string.Empty;
        }
    }
}
