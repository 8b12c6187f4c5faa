// Stand-in for TouchSocket.Core (no registry here serves it): only the string extension the
// program calls.
namespace TouchSocket.Core
{
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }
}
