/*
 * Runs the database classes end to end. SybaseDatabase is tested on a scratch Hub.db for its typed
 * scalar readers, their NULL defaults and positional parameters. ODBCDatabase is tested without a
 * data source, where it must both throw and log.
 */
using System.Data;
using System.Data.Odbc;
using System.IO;
using com.dalrazo.util.Database;
using com.dalrazo.util.Logging;
using NUnit.Framework;

namespace com.dalrazo.util.Test
{
    [TestFixture]
    public class TestDatabase
    {
        [Test]
        public void TestSybaseDatabase()
        {
            // The data source "Hub" is the file Hub.db in the working folder.
            File.Delete("Hub.db");
            IDatabase db = new SybaseDatabase(new NullLogger());
            db.ExecuteNonQuery("CREATE TABLE site (id INTEGER, name TEXT, open INTEGER, rate REAL)");
            Assert.AreEqual(1, db.ExecuteNonQuery("INSERT INTO site VALUES (7, 'North', 1, 2.5)"));
            // Row 8 is NULL in every column but id, giving the NULL cases below.
            db.ExecuteNonQuery("INSERT INTO site VALUES (8, NULL, NULL, NULL)");

            Assert.AreEqual("North", db.ExecuteScalarAsString("SELECT name FROM site WHERE id = 7"));
            Assert.AreEqual(7, db.ExecuteScalarAsInt("SELECT id FROM site WHERE name = 'North'"));
            Assert.IsTrue(db.ExecuteScalarAsBool("SELECT open FROM site WHERE id = 7"));
            Assert.AreEqual(2.5, db.ExecuteScalarAsDouble("SELECT rate FROM site WHERE id = 7"));
            // NULL reads as the type's default.
            Assert.AreEqual("", db.ExecuteScalarAsString("SELECT name FROM site WHERE id = 8"));
            Assert.AreEqual(0, db.ExecuteScalarAsInt("SELECT open FROM site WHERE id = 8"));
            Assert.IsFalse(db.ExecuteScalarAsBool("SELECT open FROM site WHERE id = 8"));
            Assert.AreEqual(0.0, db.ExecuteScalarAsDouble("SELECT rate FROM site WHERE id = 8"));

            // The "?" marks are bound in order: 6 to id > ? and "North" to name = ?; row 7 passes
            // both, while row 8 fails on its NULL name, so one row comes back.
            DataTable table = db.ExecuteQuery("SELECT id, name FROM site WHERE id > ? AND name = ?", new object[] { 6, "North" });
            Assert.AreEqual(1, table.Rows.Count);
            Assert.AreEqual(7, table.Rows[0]["id"]);
            // Reached only when every assertion held; a failure leaves the file for the delete at
            // the start of the next run.
            File.Delete("Hub.db");
        }

        [Test]
        public void TestOdbcDatabaseWithoutDataSource()
        {
            MemoryLogger log = new MemoryLogger();
            // The lambda lets Assert.Throws catch the OdbcException from the connection attempt
            // inside ExecuteScalar.
            Assert.Throws<OdbcException>(() => new ODBCDatabase(log).ExecuteScalar("SELECT 1"));
            // The failure is logged before the exception leaves ExecuteScalar.
            StringAssert.Contains("Exception while attempting to connect & authenticate.", log.ToString());
        }
    }
}
