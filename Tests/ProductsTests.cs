/*
 * Checks the product catalogue lookups on a new Products instance for every test. Names are
 * resolved level by level: product, type, component, target, controller. Each method takes the
 * full path of names down to its own level. Lists come back in stored order. A miss gives null for
 * names and lists, -1 for ids, Unknown for communication, a range of 1 to 254, or false with the
 * ref arguments left as they were.
 */
using Products;
using Xunit;

namespace Tests
{
    public class ProductsTests
    {
        /// <summary>
        /// Fully qualified because the imported namespace and the class share the name Products.
        /// </summary>
        private readonly Products.Products m_products = new Products.Products();

        [Fact]
        public void BrowsesTheCatalogueInStoredOrder()
        {
            // Products come back in stored order, not sorted, so reordering the catalogue breaks
            // this assertion.
            Assert.Equal(new[] { "Rectiverter", "Control System", "FP2", "FP2 HE", "FP S", "Micropack", "Powerpack", "Minipack" },
                m_products.GetProductNames());
            Assert.Equal(new[] { "Rectifier", "DC/DC", "Solar", "Wind" }, m_products.GetProductTypeNames("FP2 HE"));
            Assert.Equal(new[] { "Secondary", "Primary" }, m_products.GetComponentNames("Rectiverter", "Rectifier"));
            // Targets sit under a product, type and component path, listed in the order they are
            // stored.
            Assert.Equal(new[] { "Texas TMS320F28035", "Texas TMS320F28032" }, m_products.GetTargetNames("Rectiverter", "Rectifier", "Primary"));
            Assert.Equal(new[] { "Fujitsu MB90F546", "Fujitsu MB90F345" },
                m_products.GetControllerNames("Control System", "Telecom", "Smartpack", "Fujitsu MB90"));
        }

        [Fact]
        public void AnswersAComponentsSettings()
        {
            // For Smartpack, USB is both the first listed communication type and the default.
            Assert.Equal(new[] { Communication.USB, Communication.CAN }, m_products.GetCommunicationTypes("Control System", "Telecom", "Smartpack"));
            Assert.Equal(Communication.USB, m_products.GetDefaultCommunication("Control System", "Telecom", "Smartpack"));
            AddressRange range = m_products.GetAddressRange("Control System", "Telecom", "Smartpack");
            Assert.Equal((1, 8), (range.low, range.high));
            Assert.Equal(new[] { "125" }, m_products.GetCanSpeeds("Control System", "Telecom", "Smartpack"));
            Assert.Equal("mhx", m_products.GetComponentExtension("Control System", "Telecom", "Smartpack"));
            // The ref arguments must be assigned before the call; on a hit they are overwritten
            // with the component's ids.
            uint rxId = 0, txId = 0;
            Assert.True(m_products.GetComponentRxCanId("Control System", "Telecom", "Smartpack", ref rxId));
            Assert.True(m_products.GetComponentTxCanId("Control System", "Telecom", "Smartpack", ref txId));
            Assert.Equal((0x0601C581u, 0x0601C601u), (rxId, txId));
            GenMessage part = new GenMessage(), controller = new GenMessage();
            Assert.True(m_products.GetComponentPartMessage("Control System", "Telecom", "Smartpack", ref part));
            Assert.True(m_products.GetComponentControllerMessage("Control System", "Telecom", "Smartpack", ref controller));
            // The two messages differ only in the last field, 2 for the part message and 8 for the
            // controller message, the same last values the wrapper tests pass to
            // GetTargetPartNumber and GetTargetControllerType.
            Assert.Equal(new GenMessage(0, 6, 1, 1, 1, 12, 2), part);
            Assert.Equal(new GenMessage(0, 6, 1, 1, 1, 12, 8), controller);
        }

        [Fact]
        public void AnswersTargetsAndControllers()
        {
            Assert.Equal(13, m_products.GetTargetIdFromName("FP2 HE", "Rectifier", "Secondary", "Texas TMS320F28035"));
            Assert.Equal(2, m_products.GetDefaultTargetId("Rectiverter", "Rectifier", "Secondary"));
            Assert.Equal("Supports 256kB and 512kB flash sizes",
                m_products.GetTargetDescriptionFromName("Control System", "Telecom", "Smartpack", "Fujitsu MB90"));
            // The controller id is looked up within the named target, so all five names are
            // needed.
            Assert.Equal(3, m_products.GetControllerId("Control System", "Telecom", "Smartpack", "Fujitsu MB90", "Fujitsu MB90F345"));
            Assert.Equal("512kB flash size",
                m_products.GetControllerDescription("Control System", "Telecom", "Smartpack", "Fujitsu MB90", "Fujitsu MB90F345"));
        }

        [Fact]
        public void AMissOnEachLevelAnswersAsEachMethodSays()
        {
            // Names match ordinally: another case is a miss.
            Assert.Null(m_products.GetProductTypeNames("rectiverter"));
            // DC/DC exists under FP2 HE and Micropack but not under Rectiverter, so the path
            // misses at the type level.
            Assert.Null(m_products.GetComponentNames("Rectiverter", "DC/DC"));
            Assert.Null(m_products.GetTargetNames("Rectiverter", "Rectifier", "Tertiary"));
            Assert.Null(m_products.GetControllerNames("Rectiverter", "Rectifier", "Primary", "Texas TMS320F28036"));
            Assert.Null(m_products.GetCommunicationTypes("FP2", "Rectifier", "Tertiary"));
            Assert.Null(m_products.GetCanSpeeds("FP2", "Rectifier", "Tertiary"));
            Assert.Null(m_products.GetComponentExtension("Nothing", "Rectifier", "Secondary"));
            Assert.Null(m_products.GetTargetDescriptionFromName("FP2", "Rectifier", "Secondary", "Nothing"));
            Assert.Null(m_products.GetControllerDescription("FP2", "Rectifier", "Secondary", "Freescale HCS12C", "Nothing"));
            Assert.Equal(Communication.Unknown, m_products.GetDefaultCommunication("FP2", "Rectifier", "Tertiary"));
            // Even a miss returns a usable range, 1 to 254, rather than null, unlike Smartpack's 1
            // to 8.
            AddressRange range = m_products.GetAddressRange("FP2", "Nothing", "Secondary");
            Assert.Equal((1, 254), (range.low, range.high));
            Assert.Equal(-1, m_products.GetTargetIdFromName("FP2", "Rectifier", "Secondary", "Nothing"));
            Assert.Equal(-1, m_products.GetDefaultTargetId("FP2", "Rectifier", "Tertiary"));
            // A controller that exists under another target is still a miss here.
            Assert.Equal(-1, m_products.GetControllerId("Control System", "Telecom", "Smartpack", "Fujitsu MB90", "Fujitsu MB96F346"));

            // On a miss the ref values keep what the caller put in.
            GenMessage message = new GenMessage(1, 2, 3, 4, 5, 6, 7);
            uint canId = 42;
            // Each false call must leave message and canId untouched; the asserts that follow
            // catch a method that writes partial results before failing.
            Assert.False(m_products.GetComponentPartMessage("FP2", "Rectifier", "Tertiary", ref message));
            Assert.False(m_products.GetComponentControllerMessage("FP2", "Rectifier", "Tertiary", ref message));
            Assert.False(m_products.GetComponentRxCanId("FP2", "Rectifier", "Tertiary", ref canId));
            Assert.False(m_products.GetComponentTxCanId("FP2", "Rectifier", "Tertiary", ref canId));
            Assert.Equal(new GenMessage(1, 2, 3, 4, 5, 6, 7), message);
            Assert.Equal(42u, canId);
        }

        [Fact]
        public void ARepeatedTypeNameIsResolvedByTheProductName()
        {
            // Rectifier appears under both FP2 and FP2 HE with different settings, so the product
            // name decides the answer: sx for FP2, s for FP2 HE.
            Assert.Equal("sx", m_products.GetComponentExtension("FP2", "Rectifier", "Secondary"));
            Assert.Equal("s", m_products.GetComponentExtension("FP2 HE", "Rectifier", "Secondary"));
            Assert.Equal(1, m_products.GetDefaultTargetId("FP2", "Rectifier", "Secondary"));
            // Micropack's DC/DC lists its components in the same stored order as Rectiverter's
            // Rectifier.
            Assert.Equal(new[] { "Secondary", "Primary" }, m_products.GetComponentNames("Micropack", "DC/DC"));
        }

        [Fact]
        public void TheFirstFlaggedTargetIsTheDefault()
        {
            // Both components flag two targets; the one stored first wins.
            Assert.Equal(2, m_products.GetDefaultTargetId("FP2 HE", "Rectifier", "Secondary"));
            // Under the same product and type, Primary has its own default, 3, distinct from the 2
            // of Secondary.
            Assert.Equal(3, m_products.GetDefaultTargetId("FP2 HE", "Rectifier", "Primary"));
        }
    }
}
