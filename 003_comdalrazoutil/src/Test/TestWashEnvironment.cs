using NUnit.Framework;

namespace com.dalrazo.util.Test
{
    [TestFixture]
    public class TestWashEnvironment
    {
        /// <summary>
        /// Ignored because the result depends on the registry of the machine running the tests.
        /// </summary>
        [Test, Ignore]
        public void TestIsServer()
        {
            Assert.IsTrue(WashEnvironment.IsServer());
        }
            
        [Test, Ignore]
        public void TestIsPaypoint()
        {
            Assert.IsTrue(WashEnvironment.IsPaypoint());
        }
    }
}
