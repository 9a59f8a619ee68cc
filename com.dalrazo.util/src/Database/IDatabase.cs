/*
 * Contract for running SQL text against a database: statements that change data, single-value
 * lookups with typed variants, and queries that return a DataTable, with or without parameter
 * values.
 */
using System.Data;

namespace com.dalrazo.util.Database
{
    public interface IDatabase
    {
        int ExecuteNonQuery(string statement);

        object ExecuteScalar(string statement);

        string ExecuteScalarAsString(string statement);

        int ExecuteScalarAsInt(string statement);

        double ExecuteScalarAsDouble(string statement);

        bool ExecuteScalarAsBool(string statement);

        DataTable ExecuteQuery(string statement);

        DataTable ExecuteQuery(string statement, object[] parameters);
    }
}
