using System.ComponentModel;
using System.IO;
using System.Text;
using com.dalrazo.email.Command;
using com.dalrazo.util.Logging;
using NUnit.Framework;

namespace com.dalrazo.email.Test
{
    [TestFixture]
    public class TestViewCommand
    {
        [Test]
        public void TestRewriteShorter()
        {
            // Written with a byte order mark, which the rewrite drops: the new text is shorter.
            string html = "<html><body>report</body></html>";
            File.WriteAllText("report.htm", html, Encoding.UTF8);
            try
            {
                new ViewCommand(new FileInfo("report.htm"), new NullLogger()).Execute();
            }
            catch (Win32Exception)
            {
                // Mono can't hand the file to a shell to open it.
            }
            Assert.AreEqual(html, File.ReadAllText("report.htm"));
        }
    }
}
