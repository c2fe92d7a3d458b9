/*
 * Turns .NET values into SQL literal text for queries built by string formatting. Strings are
 * quoted with embedded single quotes doubled, empty or absent values become NULL, and dates and
 * decimals are formatted with the culture read from the application settings. The Op variants
 * instead return a comparison suffix, either ='value' or the given operator followed by NULL, so
 * callers can append them directly after a column name.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Autorun
{
    public static class SqlConvert
    {
		// ************************************************
		// Methodes de convertion des donnes en types SQL
		// ************************************************
        private static System.Globalization.CultureInfo ci =  Properties.Settings.Default.CultureInfo;

        public static string SqlString(string value)
        {
            if (value == null || value.Length == 0)
            {
                return "NULL";
            }
            // For example, it's becomes 'it''s'.
            return "'" + value.Replace("'", "''") + "'";
        }

        public static string SqlString(object value)
        {
            if (value == null || value.ToString().Length == 0)
            {
                return "NULL";
            }
            return "'" + value.ToString().Replace("'", "''") + "'";
        }

        /// <summary>
        /// No SqlStringOp(string, string) overload exists, so this call goes through the object
        /// overload and then SqlString(string, string). Empty input gives " IS  NULL" and abc gives
        /// ='abc'.
        /// </summary>
        public static string SqlStringOp(string value)
        {
            return SqlStringOp(value, " IS ");
        }
        public static string SqlString(string value, string nullOperator)
        {
            if (value == null || value.Length == 0)
            {
                return string.Format("{0} NULL", nullOperator);
            }
            return string.Format("='{0}'", value.Replace("'", "''"));
        }

        public static string SqlStringOp(object value)
        {
            return SqlStringOp(value, " IS ");
        }
        public static string SqlStringOp(object value, string nullOperator)
        {
            return SqlString(Convert.ToString(value), nullOperator);
        }

        public static string SqlBool(bool value)
        {
            return (value == false) ? "0" : "1";
        }
        public static string SqBool(int value)
        {
            return (value == 0) ? "0" : "1";
        }

        /// <summary>
        /// Ids below 1 count as not set, so 0 and negative values render NULL.
        /// </summary>
        public static string SqlId(int value)
        {
            return (value < 1) ? "NULL" : value.ToString();
        }

        public static string SqlIdOp(int value)
        {
            return SqlIdOp(value, " IS ");
        }
        public static string SqlIdOp(int value, string nullOperator)
        {
            // The id is quoted here, so 7 gives ='7', unlike SqlId, which leaves it bare.
            return (value < 1) ? string.Format("{0} NULL", nullOperator) : string.Format("='{0}'", value);
        }

        public static string SqlDate(DateTime value)
        {
            // MinValue and MaxValue serve as no-date markers and render NULL.
            if (value == DateTime.MaxValue || value == DateTime.MinValue)
            {
                return "NULL";
            }
            // Month names come from the configured culture, in the form dd MMM yyyy HH:mm:ss
            // inside single quotes.
            return string.Format("'{0}'", value.ToString("dd MMM yyyy HH:mm:ss", ci.DateTimeFormat));
        } 
        public static string SqlDate(string value)
        {
            DateTime res;
            // Parsing uses the thread's current culture, not the configured one. Unparseable text,
            // including null, gives NULL, whereas the object overload below throws
            // InvalidCastException.
            if (!DateTime.TryParse(value, out res))
            {
                return "NULL";
            }
            else
            {
                return SqlDate(res);
            }
        } 
        public static string SqlDate(object value)
        {
            DateTime res;

            if (!DateTime.TryParse(value.ToString(), out res))
            {
                throw new InvalidCastException();
            }
            else
            {
                return SqlDate(res);
            }
        } 

        public static string SqlDecimal(decimal value)
        {
            // The value is left unquoted and uses the configured culture's decimal separator.
            return value.ToString(ci.NumberFormat);
        }
        public static string SqlDecimal(string value)
        {
            decimal res;

            if (!decimal.TryParse(value, out res))
            {
                return "NULL";
            }
            else
            {
                return SqlDecimal(res);
            }
        } 
        public static string SqlDecimal(object value)
        {
            decimal res;

            if (!decimal.TryParse(value.ToString(), out res))
            {
                throw new InvalidCastException();
            }
            else
            {
                return SqlDecimal(res);
            }
        }


        public static string SqlPassword(string value)
        {
            return string.Format("'{0}'", BuildPassword(value));
        }

        /// <summary>
        /// Hashes the ASCII bytes of the value with MD5, where non-ASCII characters become '?', and
        /// formats the 16-byte digest as a 36-character Guid string with hyphens. The Guid
        /// constructor reorders the first eight bytes, so the text is not the plain hex of the
        /// digest.
        /// </summary>
        public static string BuildPassword(string value)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] res = md5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(value));
            Guid gid = new Guid(res);
            return gid.ToString();
        }
    }
}
