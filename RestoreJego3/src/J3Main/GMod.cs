namespace J3Main
{
    /// <summary>
    /// RestoreJego3's GMod: the common function its screens call (J3Main's GMod has many more).
    /// </summary>
    static class GMod
    {
        /// <summary>
        /// Int형식으로 변환.
        /// </summary>
        public static int ConvertToInt(string _value)
        {
            int iVal = 0;
            if (_value == null || _value == string.Empty)
                iVal = 0;
            else
            {
                // When the number does not parse, "True" gives 1. Any other text, and numbers
                // outside the int range, give 0, because TryParse sets the value to 0 on failure.
                if (int.TryParse(_value, out iVal) == false)
                {
                    if (_value == bool.TrueString)
                        iVal = 1;
                }
            }
            return iVal;
        }
    }
}
