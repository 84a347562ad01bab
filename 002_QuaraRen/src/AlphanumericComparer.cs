/*
 * Orders strings so that those parsing as 32-bit integers come first, sorted numerically, and all
 * others follow in culture-sensitive string order. Null counts as a non-number. Example: "9"
 * precedes "10", which precedes "abc".
 */
using System;
using System.Collections.Generic;

namespace QuaraRen
{
    public class AlphanumericComparer : IComparer<String>
    {
        public int Compare(String first, String second)
        {
            int number1, number2;
            var isNumber1 = Int32.TryParse(first ?? "", out number1);
            var isNumber2 = Int32.TryParse(second ?? "", out number2);

            if (isNumber1 && !isNumber2)
                return -1;

            if (!isNumber1 && isNumber2)
                return 1;

            if (isNumber1 && isNumber2)
                return number1.CompareTo(number2);

            return String.Compare(first, second);
        }
    }
}
