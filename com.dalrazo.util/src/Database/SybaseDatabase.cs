/*
 * Runs SQL through the SQL Anywhere ADO.NET provider in the same way as ODBCDatabase. Each call
 * opens and authenticates a new connection in GetConnection, runs one command with a five-second
 * timeout, and disposes the command and connection on the way out. Statements are logged before
 * they run, and failures are logged with the statement and then rethrown.
 */
using System;
using System.Data;
using System.Data.Common;
using iAnywhere.Data.SQLAnywhere;
using com.dalrazo.util.Logging;

namespace com.dalrazo.util.Database
{
    public class SybaseDatabase : Database
    {
        private ILogger _log;

        public SybaseDatabase(ILogger log)
        {
            this._log = log;
        }

        /// <summary>
        /// The caller owns the returned connection and must dispose it. It is already open and has
        /// run the session option statement.
        /// </summary>
        public override DbConnection GetConnection()
        {
            SAConnection result = null;

            try
            {
                SAConnectionStringBuilder builder = new SAConnectionStringBuilder();
                builder.DataSourceName = "Hub";
                builder.UserID = "user";
                builder.Password = "YOUR_DB_PASSWORD";
                // AutoStart NO keeps the provider from starting a database server. The one-second
                // connection timeout makes an unreachable server fail fast instead of stalling
                // each call.
                builder.AutoStart = "NO";
                builder.ConnectionTimeout = 1;

                result = new SAConnection(builder.ConnectionString);
                result.Open();
                // Reissued for every new connection, because a temporary option lasts only for
                // that connection.
                DbCommand authenticate = new SACommand("SET TEMPORARY OPTION connection_authentication='Company=Sample Corp;Application=SampleApp;Signature=YOUR_AUTHENTICATION_SIGNATURE'", result);
                authenticate.CommandTimeout = 5;
                authenticate.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                this._log.LogError(string.Format("Exception while attempting to connect & authenticate.\n{0}", ex.ToString()));
                // Closes a connection that opened but failed the option statement. The bare throw
                // preserves the original exception and its stack trace.
                if (result != null) result.Dispose();
                throw;
            }

            return result;
        }

        public override int ExecuteNonQuery(string statement)
        {
            // Logged before connecting, so statements whose connection fails still show up in the
            // log.
            this._log.LogInfo(statement);
            using (SAConnection connection = (SAConnection)GetConnection())
            {
                using (SACommand command = new SACommand(statement, connection))
                {
                    // In seconds. An overrun raises an exception that the catch below logs and
                    // rethrows.
                    command.CommandTimeout = 5;
                    try
                    {
                        return command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        this._log.LogError(string.Format("Exception while attempting to call ExecuteNonQuery with '{1}'.\n{0}", ex.ToString(), statement));
                        throw;
                    }
                }
            }
        }

        public override object ExecuteScalar(string statement)
        {
            this._log.LogInfo(statement);
            using (SAConnection connection = (SAConnection)GetConnection())
            {
                using (SACommand command = new SACommand(statement, connection))
                {
                    command.CommandTimeout = 5;
                    try
                    {
                        return command.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        this._log.LogError(string.Format("Exception while attempting to call ExecuteScalar with '{1}'.\n{0}", ex.ToString(), statement));
                        throw;
                    }
                }
            }
        }

        public override DataTable ExecuteQuery(string statement)
        {
            // Runs with an empty parameter array, so nothing is bound.
            return ExecuteQuery(statement, new object[] { });
        }

        public override DataTable ExecuteQuery(string statement, object[] parameters)
        {
            this._log.LogInfo(statement);
            using (SAConnection connection = (SAConnection)GetConnection())
            {
                using (SACommand command = new SACommand(statement, connection))
                {
                    command.CommandTimeout = 5;
                    // Values are added unnamed in array order, so they bind by position. A null
                    // array throws here, before the command executes.
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        SAParameter p = command.CreateParameter();
                        p.Value = parameters[i];
                        command.Parameters.Add(p);
                    }
                    try
                    {
                        using (SADataReader reader = command.ExecuteReader())
                        {
                            DataTable dt = new DataTable();
                            // Load consumes all rows while the reader and connection are still
                            // open, so the table remains valid after both are disposed.
                            dt.Load(reader);
                            return dt;
                        }
                    }
                    catch (Exception ex)
                    {
                        this._log.LogError(string.Format("Exception while attempting to call ExecuteQuery with '{1}'.\n{0}", ex.ToString(), statement));
                        throw;
                    }
                }
            }
        }
    }
}
