/*
 * Holds a set of day numbers from 1 to 32 and converts it between three forms: a bool array
 * indexed by day, an integer bit mask where day n is bit n-1, and a text list of comma-separated
 * numbers and dash ranges. TryParse and the int constructor build the set, and RawValue and
 * ToString read it back, so a set parsed from text can be stored as one integer and restored
 * later.
 */
using System;


namespace Autorun
{
    public  class DayRange
    {
        public DayRange()
        {
        }

        /// <summary>
        /// Bit i of the mask sets day i+1. For example, 5 (bits 0 and 2) sets days 1 and 3.
        /// </summary>
        public DayRange(int rawValue)
        {
            for (int i = 0; i < 32; i++)
            {
                if ((rawValue & ((int)Math.Pow(2, i))) != 0)
                {
                    _data[i + 1] = true;
                }
            }
        }

        /// <summary>
        /// Days use indexes 1 to 32 and index 0 is never set, which is why the array has 33 slots.
        /// </summary>
        private bool[] _data = new bool[33];
		/// <summary>
		/// Returns the array itself, so writes through it change the set.
		/// </summary>
		public bool[] Value
        {
            get
            {
                return _data;
            }
        }
        public int RawValue
        {
            get
            {
                int res = 0;
                // Inverse of the int constructor: day i adds bit i-1, so days 1 and 3 give 1 | 4 =
                // 5.
                for (int i = 1; i < 33; i++)
                {
                    if (_data[i])
                    {
                        res = res | ((int)Math.Pow(2, i-1));
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Accepts text such as "1-5, 10": spaces are dropped, each comma part is one day or a
        /// from-to range, and every listed day is set, so overlapping parts are harmless. Returns
        /// false and leaves result null on empty input, on any other character, on a part with two
        /// dashes, on an empty part such as in "1,,2", on a bound outside 1..32, or when from is
        /// above to.
        /// </summary>
        public static bool TryParse(string s, out DayRange result)
        {
            result = null;

            const string VALID_SIGNS = "01234567890-,";
            string[] parts;
            string[] subParts;

            DayRange res = new DayRange();

            if (s == null || s.Length == 0)
            {
                return false;
            }
            // retire les espaces utilisees pour la lisibilite
            s = s.Replace(" ", "");

            // controle la validite des types de caracteres
            foreach (char c in s)
            {
                if (!VALID_SIGNS.Contains(c.ToString()))
                {
                    return false;
                }
            }

            // controle la validite de l'expression et effectue le parsing
            parts = s.Split(new char[] {','});
            foreach (string part in parts)
            {
                subParts = part.Split(new char[] {'-'});
                if (subParts.Length > 2)
                {
                    return false;
                }
                int fromValue;
                int toValue;
                if (!int.TryParse(subParts[0], out fromValue) ||
                    !int.TryParse((subParts.Length == 1) ? subParts[0] : subParts[1], out toValue))
                {
                    return false;
                }

                // teste la validite des index
                if (fromValue > toValue || fromValue > 32 || toValue > 32 || fromValue < 1 || toValue < 1) return false;
                // enregistre le resultat
                for (int i = fromValue; i <= toValue; i++)
                {
                    res._data[i] = true;
                }
            }
            result = res;
            return true;
        }


        /// <summary>
        /// Rebuilds the text form by grouping consecutive set days into runs, so days 1, 2, 3 and 5
        /// give "1-3,5". Returns null when no day is set.
        /// </summary>
        public override string ToString()
        {
            string res = null;
            int beginIndex = 0;
            int endIndex = 0;

            if (RawValue == 0)
            {
                return null;
            }

            for (int i = 1; i < 33; i++)
            {
                if (_data[i])
                {
                    // A beginIndex of 0 means no run is open, which works because day numbers
                    // start at 1.
                    if (beginIndex == 0)
                    {
                        beginIndex = i;
                        endIndex = i;
                    }
                    else
                    {
                        endIndex = i;
                    }
                }
                else
                {
                    // A cleared day closes the open run, which is written as a single number or as
                    // from-to and followed by a comma.
                    if (beginIndex != 0)
                    {
                        if (beginIndex == endIndex)
                        {
                            res = res + beginIndex + ",";
                        }
                        else
                        {
                            res = res + beginIndex + "-" + endIndex + ",";
                        }
                        beginIndex = 0; endIndex = 0;
                    }
                }
            }

            // finalise la derniere sequence
            if (beginIndex != 0)
            {
                if (beginIndex == endIndex) res = res + beginIndex + ",";
                else res = res + beginIndex + "-" + endIndex + ",";
            }

            // enleve le dernier separateur
            res = res.Remove(res.Length - 1);

            return res;
        }

    }
}
