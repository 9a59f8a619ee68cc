/*
 * Adds typed wrappers to the partial Database class: each one runs the statement through
 * ExecuteScalar and passes the single result to the matching DBValueConverter method for string,
 * int, bool or double.
 */
using System.Data.Common;

namespace com.dalrazo.util.Database
{
    public abstract partial class Database : IDatabase
    {
        public string ExecuteScalarAsString(string statement)
        {
            return DBValueConverter.ConvertToString(ExecuteScalar(statement));
        }

        public int ExecuteScalarAsInt(string statement)
        {
            return DBValueConverter.ConvertToInt32(ExecuteScalar(statement));
        }

        public bool ExecuteScalarAsBool(string statement)
        {
            return DBValueConverter.ConvertToBoolean(ExecuteScalar(statement));
        }

        public double ExecuteScalarAsDouble(string statement)
        {
            return DBValueConverter.ConvertToDouble(ExecuteScalar(statement));
        }
    }
}
