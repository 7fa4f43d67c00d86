// Stand-in for the program's hidden string table: it returns the number it is given, as text.
// The real table is not decoded or rebuilt here.
namespace StringHelpers
{
    public static class StringTable
    {
        public static string WBvYS9Ip7h(int number)
        {
            return number.ToString();
        }
    }
}
