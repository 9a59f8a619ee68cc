using System.Data;
using System.Data.Common;

namespace com.dalrazo.util.Database
{
    /// <summary>
    /// The provider-specific part that each subclass supplies.
    /// </summary>
    public abstract partial class Database
    {
        /// <summary>
        /// Returns an open connection that the caller must dispose.
        /// </summary>
        public abstract DbConnection GetConnection();

        public abstract int ExecuteNonQuery(string statement);

        public abstract object ExecuteScalar(string statement);

        public abstract DataTable ExecuteQuery(string statement);

        public abstract DataTable ExecuteQuery(string statement, object[] parameters);
    }
}
