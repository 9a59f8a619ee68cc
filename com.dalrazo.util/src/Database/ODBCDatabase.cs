/*
 * Runs SQL over ODBC. Every call gets a new, authenticated connection from GetConnection, runs one
 * command with a five-second timeout, and disposes the command and connection before returning.
 * Each statement is logged as info before it runs. Failures are logged as errors with the
 * statement text and then rethrown unchanged.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.Common;
using com.dalrazo.util.Logging;

namespace com.dalrazo.util.Database
{
    public class ODBCDatabase : Database
    {
        private ILogger _log;

        public ODBCDatabase(ILogger log)
        {
            this._log = log;
        }

        /// <summary>
        /// Returns an open connection that has already run the session option statement. The caller
        /// owns it and must dispose it, as the Execute methods do with using.
        /// </summary>
        public override DbConnection GetConnection()
        {
            OdbcConnection result = null;

            try
            {
                OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
                builder.Dsn = "Hub";
                builder.Add("uid", "user");
                builder.Add("pwd", "YOUR_DB_PASSWORD");
                result = new OdbcConnection(builder.ConnectionString);
                result.Open();
                // This runs on every new connection, because a temporary option lasts only for
                // that connection's session.
                OdbcCommand authenticate = new OdbcCommand("SET TEMPORARY OPTION connection_authentication='Company=Sample Corp;Application=SampleApp;Signature=YOUR_AUTHENTICATION_SIGNATURE'", result);
                authenticate.CommandTimeout = 5;
                authenticate.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                this._log.LogError(string.Format("Exception while attempting to connect & authenticate.\n{0}", ex.ToString()));
                // Disposes a connection that opened but then failed the option statement, so it is
                // not left open. The bare throw keeps the original exception and its stack trace.
                if (result != null) result.Dispose();
                throw;
            }

            return result;
        }

        public override int ExecuteNonQuery(string statement)
        {
            // Logged before connecting, so the statement appears in the log even when the
            // connection fails.
            this._log.LogInfo(statement);
            using (OdbcConnection connection = (OdbcConnection)GetConnection())
            {
                using (OdbcCommand command = new OdbcCommand(statement, connection))
                {
                    // CommandTimeout is in seconds. A statement that runs longer than five raises
                    // an exception, which the catch logs and rethrows.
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
            using (OdbcConnection connection = (OdbcConnection)GetConnection())
            {
                using (OdbcCommand command = new OdbcCommand(statement, connection))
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
            // Delegates with an empty array, so no parameters are added.
            return ExecuteQuery(statement, new object[] { });
        }

        public override DataTable ExecuteQuery(string statement, object[] parameters)
        {
            this._log.LogInfo(statement);
            using (OdbcConnection connection = (OdbcConnection)GetConnection())
            {
                using (OdbcCommand command = new OdbcCommand(statement, connection))
                {
                    command.CommandTimeout = 5;
                    // Values are added unnamed and in array order, so they bind by position to the
                    // statement's ? markers. The array must not be null.
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        OdbcParameter p = command.CreateParameter();
                        p.Value = parameters[i];
                        command.Parameters.Add(p);
                    }
                    try
                    {
                        using (OdbcDataReader reader = command.ExecuteReader())
                        {
                            DataTable dt = new DataTable();
                            // Load reads every row before the using blocks close the reader and
                            // connection, so the returned table stays usable afterward.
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
