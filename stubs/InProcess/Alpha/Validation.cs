// Stand-in for Alpha.Util.Validation of the maker's shared library (not available here):
// only the member the program calls.
namespace Alpha.Util
{
    public static class Validation
    {
        /// <summary>True for a whole number written in digits (an optional leading sign); false for null, empty or other text.</summary>
        public static bool isValidNumeric(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            int start = (value[0] == '-' || value[0] == '+') ? 1 : 0;
            if (start == value.Length) return false;
            for (int i = start; i < value.Length; i++)
                if (value[i] < '0' || value[i] > '9') return false;
            return true;
        }
    }
}
