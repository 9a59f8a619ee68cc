/*
 * Static helpers that turn database field values into plain .NET types. DBNull becomes a default
 * (0, false, 0.0 or the empty string), and any other value is passed to Convert.
 */
using System;

namespace com.dalrazo.util.Database
{
    public class DBValueConverter
    {
        public static int ConvertToInt32(object o)
        {
            // Only DBNull gets the default. The reference comparison works because DBNull.Value is
            // a single shared instance.
            if (o == DBNull.Value)
                return 0;
            else return Convert.ToInt32(o);
        }

        public static bool ConvertToBoolean(object o)
        {
            if (o == DBNull.Value)
                return false;
            else return Convert.ToBoolean(o);
        }

        public static double ConvertToDouble(object o)
        {
            if (o == DBNull.Value)
                return 0.0;
            else return Convert.ToDouble(o);
        }

        public static string ConvertToString(object o)
        {
            if (o == DBNull.Value)
                return "";
            else return Convert.ToString(o);
        }
    }
}
