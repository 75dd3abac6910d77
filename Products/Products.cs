/*
 * Holds a fixed, in-memory catalogue of devices arranged as a five-level tree of products, product
 * types, components, targets and controllers, and answers lookups on it by name. Each public query
 * walks down from the top on every call. A private helper turns a product name and a product type
 * name into a component array, further helpers narrow that to one component's targets and one
 * target's controllers, and the public method then reads a single field from the matched node.
 * Matching uses exact string equality, and the first match wins at every level. A miss comes back
 * as null, -1, false, Communication.Unknown or a fallback range, never as an exception.
 */
namespace Products
{
    /// <summary>
    /// Each instance builds its own catalogue, because m_products is an instance field that its
    /// initializer fills when the object is constructed. No member is static, so two instances hold
    /// separate trees with equal content. Callers address a node by passing the chain of names from
    /// the product downward. Every name must match the table exactly, including case, spaces and
    /// punctuation such as the slash in DC/DC.
    /// </summary>
    public class Products
    {
        /// <summary>
        /// Array order matters here. It is the order in which the name-listing methods return
        /// names, and the order in which lookups test entries, so putting an entry earlier can
        /// change which entry a repeated name resolves to. Each node carries a Definition built
        /// from an int, a name and a description. The lookups read its id only at the target and
        /// controller levels, and every product, product type and component entry here passes 0 and
        /// an empty description.
        /// </summary>
        Product[] m_products = 
        {
            new Product
            {
                // The first product has a single product type holding two components, Secondary
                // and Primary. The eight product names in this array are all distinct, so
                // GetProductTypes and GetComponents each resolve a product name to exactly one
                // entry.
                def = new Definition(0, "Rectiverter", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The type name Rectifier appears in seven of the eight products. A type
                        // name alone therefore never identifies a node: GetComponents needs the
                        // product name first and only then compares type names inside that
                        // product.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // Every component sets the same group of fields, and each field
                                // has its own public getter further down. communication and
                                // defaultCommunication feed GetCommunicationTypes and
                                // GetDefaultCommunication, addressRange feeds GetAddressRange and
                                // extension feeds GetComponentExtension. partMessage and
                                // targetMessage feed GetComponentPartMessage and
                                // GetComponentControllerMessage, the two CAN ids feed the Rx and
                                // Tx getters, and canSpeed feeds GetCanSpeeds. The two GenMessage
                                // values differ only in their last argument, 2 against 8, and that
                                // holds for every component in the table.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 21, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 21, 1, 1, 1, 12, 8),
                                canRxId = 0x1501C581,
                                canTxId = 0x1501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // A component's targets are the choices that
                                        // GetTargetNames lists for it. GetDefaultTargetId returns
                                        // the id of the first target whose defaultTarget is true,
                                        // which is 2 here. The single controller below has id 0,
                                        // so target ids and controller ids are separate numberings
                                        // and cannot stand in for one another between
                                        // GetTargetIdFromName and GetControllerId.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 21, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 21, 1, 2, 1, 12, 8),
                                canRxId = 0x1501C583,
                                canTxId = 0x1501C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Only the first of this component's two targets is
                                        // flagged, so GetDefaultTargetId returns 13, while
                                        // GetTargetIdFromName still returns 14 for the second
                                        // target's name. The Primary component holding these
                                        // targets has CAN ids ending in 583 and 603, where the
                                        // Secondary above ends in 581 and 601. Its GenMessage
                                        // values also carry 2 instead of 1 as the fourth argument.
                                        defaultTarget = true,
                                        def = new Definition(13, "Texas TMS320F28035", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(14, "Texas TMS320F2803x 128kB", "128kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(14, "Texas TMS320F28032", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(15, "Texas TMS320F2803x 64kB", "64kB flash size") }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "Control System", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // Telecom is the only product type of the second product and holds ten
                        // components, more than any other type in the table. GetComponentNames
                        // returns their ten names in the order written here.
                        def = new Definition(0, "Telecom", ""),
                        components = new Component[]
                        {
                            new Component
                            {   /* mb90f546 */
                                // This first Telecom component is the only entry in the table that
                                // lists more than one communication kind. GetCommunicationTypes
                                // returns both in the written order, USB then CAN, and
                                // GetDefaultCommunication returns USB. All ten Telecom components
                                // share the same CAN ids and the same two GenMessage values, so
                                // within this type only the name, address range, extension and
                                // targets set one component apart from another.
                                def = new Definition(0, "Smartpack", ""),
                                communication = new Communication[] { Communication.USB, Communication.CAN },
                                defaultCommunication = Communication.USB,
                                addressRange = new AddressRange(1,8),
                                extension = "mhx",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // A target can list several controllers.
                                        // GetControllerNames returns both names here, and
                                        // GetControllerId maps them to 2 and 3. The same target id
                                        // 10 and the same two controllers reappear in a later
                                        // Telecom component as separate objects created by their
                                        // own initializers.
                                        defaultTarget = true,
                                        def = new Definition(10, "Fujitsu MB90", "Supports 256kB and 512kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(2, "Fujitsu MB90F546", "256kB flash size") },
                                            new Controller(){ def = new Definition(3, "Fujitsu MB90F345", "512kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Smartpack2 Basic", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,8),
                                extension = "mhx",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This address range, built from 1 and 8, equals the one
                                        // in the component before it. Nothing in this class
                                        // requires ranges to be unique, and no getter compares
                                        // them across components. The target has id 11 and two
                                        // controllers with ids 4 and 5.
                                        defaultTarget = true,
                                        def = new Definition(11, "Fujitsu MB96", "Supports 288kB and 576kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(4, "Fujitsu MB96F346", "288kB flash size") },
                                            new Controller(){ def = new Definition(5, "Fujitsu MB96F348", "576kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* Kinetis MK10DN512 */
                                def = new Definition(0, "Smartpack2 Basic Industrial", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,10),
                                extension = "S19",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This target has id 15 and a single controller with id
                                        // 16. A later Telecom component uses the same target name
                                        // with id 21, so the id GetTargetIdFromName returns for
                                        // that name depends on which component is passed, not on
                                        // the target name alone.
                                        defaultTarget = true,
                                        def = new Definition(15, "Freescale Kinetis", "Supports 512kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(16, "Freescale Kinetis MK10DN512", "512kB flash size") },
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* Kinetis MK10DN512 */
                                def = new Definition(0, "FlexiMonitor", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(65,79),
                                extension = "S19",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This component uses the range built from 65 and 79 but
                                        // otherwise repeats the previous component's extension,
                                        // CAN ids, messages and target definition. Editing one
                                        // entry does not change the other, because each is its own
                                        // object.
                                        defaultTarget = true,
                                        def = new Definition(15, "Freescale Kinetis", "Supports 512kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(16, "Freescale Kinetis MK10DN512", "512kB flash size") },
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* mb90f345 */
                                def = new Definition(0, "Smartnode", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(17,24),
                                extension = "mhx",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Target id 10 returns here with the same two controllers
                                        // as the first Telecom component, so GetDefaultTargetId
                                        // gives 10 for both components.
                                        defaultTarget = true,
                                        def = new Definition(10, "Fujitsu MB90", "Supports 256kB and 512kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(2, "Fujitsu MB90F546", "256kB flash size") },
                                            new Controller(){ def = new Definition(3, "Fujitsu MB90F345", "512kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* at90can128-16au */
                                def = new Definition(0, "Battery Monitor", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(33,46),
                                extension = "hex",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                   new Target
                                    {
                                        // Three controllers sit under this target, with ids 11, 12
                                        // and 13, and GetControllerNames lists them in that order.
                                        // The same target definition appears again under three
                                        // later Telecom components and under the last product's
                                        // Secondary component.
                                        defaultTarget = true,
                                        def = new Definition(7, "Atmel AT90CAN", "32kB, 64kB and 128kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(11, "Atmel AT90CAN32", "32kB flash size") },
                                            new Controller(){ def = new Definition(12, "Atmel AT90CAN64", "64kB flash size") },
                                            new Controller(){ def = new Definition(13, "Atmel AT90CAN128", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Battery Monitor V2", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(33,46),
                                extension = "S19",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This component shares its address range, built from 33
                                        // and 46, with the one before it, but its extension and
                                        // target differ. Its target uses id 21, and its controller
                                        // uses id 19.
                                        defaultTarget = true,
                                        def = new Definition(21, "Freescale Kinetis", "Supports 256kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(19, "Freescale Kinetis MK10DX256", "256kB flash size") },
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* at90can128-16au */
                                def = new Definition(0, "Load Monitor", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(49,62),
                                extension = "hex",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                   new Target
                                    {
                                        // This target and its three controllers repeat the
                                        // previous three-controller target exactly. Only the
                                        // component around it differs, with a range built from 49
                                        // and 62.
                                        defaultTarget = true,
                                        def = new Definition(7, "Atmel AT90CAN", "32kB, 64kB and 128kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(11, "Atmel AT90CAN32", "32kB flash size") },
                                            new Controller(){ def = new Definition(12, "Atmel AT90CAN64", "64kB flash size") },
                                            new Controller(){ def = new Definition(13, "Atmel AT90CAN128", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* at90can128-16au */
                                def = new Definition(0, "I/O Monitor", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(81,94),
                                extension = "hex",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                   new Target
                                    {
                                        // The same three-controller target is used again, inside a
                                        // component whose range is built from 81 and 94.
                                        defaultTarget = true,
                                        def = new Definition(7, "Atmel AT90CAN", "32kB, 64kB and 128kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(11, "Atmel AT90CAN32", "32kB flash size") },
                                            new Controller(){ def = new Definition(12, "Atmel AT90CAN64", "64kB flash size") },
                                            new Controller(){ def = new Definition(13, "Atmel AT90CAN128", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   /* at90can128-16au */
                                def = new Definition(0, "Mains Monitor", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(97,110),
                                extension = "hex",
                                partMessage = new GenMessage(0, 6, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 6, 1, 1, 1, 12, 8),
                                canRxId = 0x0601C581,
                                canTxId = 0x0601C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                   new Target
                                    {
                                        // The trailing comma after this last Telecom component is
                                        // allowed in a C# array initializer and adds no element,
                                        // so the Telecom array still has ten entries.
                                        defaultTarget = true,
                                        def = new Definition(7, "Atmel AT90CAN", "32kB, 64kB and 128kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(11, "Atmel AT90CAN32", "32kB flash size") },
                                            new Controller(){ def = new Definition(12, "Atmel AT90CAN64", "64kB flash size") },
                                            new Controller(){ def = new Definition(13, "Atmel AT90CAN128", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "FP2", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The third product reuses the names Rectifier, Secondary and Primary from
                        // the first product. Only the product name passed to the lookups tells the
                        // two sets apart.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // In every entry of the table, the top byte of both CAN ids equals
                                // the second GenMessage argument, for example 0x05 and 5 here, or
                                // 0x15 and 21 in the first product. Nothing in this class links or
                                // checks those values, so editing one leaves the others as they
                                // were. This Secondary uses extension sx, and the Primary after it
                                // uses a90 with ids ending in 582 and 602.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "sx",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This target has id 1 and two controllers with ids 6 and
                                        // 7, which GetControllerNames returns in that order.
                                        defaultTarget = true,
                                        def = new Definition(1, "Freescale HCS12C", "Supports 32kB and 64kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(6, "Freescale HCS12C32", "32kB flash size") },
                                            new Controller(){ def = new Definition(7, "Freescale HCS12C64", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "a90",
                                partMessage = new GenMessage(0, 5, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 2, 1, 12, 8),
                                canRxId = 0x0501C582,
                                canTxId = 0x0501C602,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Here the target and its only controller share both the
                                        // id 9 and the name. A lookup by that name therefore
                                        // yields 9 at the target level and at the controller
                                        // level, unlike most entries, where the two ids differ.
                                        defaultTarget = true,
                                        def = new Definition(9, "Atmel Atmega8535", "8kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(9, "Atmel Atmega8535", "8kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "FP2 HE", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The fourth product has four product types, and GetProductTypeNames
                        // returns them in this order: Rectifier, DC/DC, Solar, Wind. It is the
                        // only product with more than two types.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // This Secondary has four targets. GetTargetNames lists all four,
                                // and every name lookup below it scans them in this order.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Two targets in this component have defaultTarget set to
                                        // true: the first, with id 2, and the last, with id 20.
                                        // GetDefaultTargetId stops at the first flagged entry, so
                                        // it returns 2. Moving the id 20 target ahead of the first
                                        // would change that result to 20.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(13, "Texas TMS320F28035", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(14, "Texas TMS320F2803x 128kB", "128kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(14, "Texas TMS320F28032", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(15, "Texas TMS320F2803x 64kB", "64kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = true,
                                        def = new Definition(20, "Freescale MC56F84763", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(18, "Freescale MC56F84763", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 2, 1, 12, 8),
                                canRxId = 0x0501C583,
                                canTxId = 0x0501C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Two targets in this Primary are flagged, ids 3 and 19,
                                        // and GetDefaultTargetId returns 3 because that one comes
                                        // first. The two targets of the same chip family carry
                                        // different names, so a lookup by name can tell them
                                        // apart.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014 32kB", "32kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014 32kB", "32kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(16, "Freescale MC56F8014 16kB", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(17, "Freescale MC56F8014 16kB", "16kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = true,
                                        def = new Definition(19, "Freescale MC56F84763", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(18, "Freescale MC56F84763", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    },
                    new ProductType
                    {
                        def = new Definition(0, "DC/DC", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // The DC/DC type repeats the Secondary and Primary names from the
                                // Rectifier type of the same product. Its GenMessage second
                                // argument is 7, matching the 0x07 top byte of its CAN ids.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 7, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 7, 1, 1, 1, 12, 8),
                                canRxId = 0x0701C581,
                                canTxId = 0x0701C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Single target, id 2, with one controller, id 0.
                                        // GetDefaultTargetId and GetTargetIdFromName both give 2
                                        // for this component.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 7, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 7, 1, 2, 1, 12, 8),
                                canRxId = 0x0701C583,
                                canTxId = 0x0701C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Of the two targets, only id 3 is flagged. The id 16
                                        // target can be reached by name, but GetDefaultTargetId
                                        // never returns it.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014 32kB", "32kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014 32kB", "32kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(16, "Freescale MC56F8014 16kB", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(17, "Freescale MC56F8014 16kB", "16kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    },
                    new ProductType
                    {
                        def = new Definition(0, "Solar", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // The Solar Secondary uses 12 as its second GenMessage argument
                                // and 0x0C as the top byte of its CAN ids.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 12, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 12, 1, 1, 1, 12, 8),
                                canRxId = 0x0C01C581,
                                canTxId = 0x0C01C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Single flagged target, id 2, with controller id 0.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 12, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 12, 1, 2, 1, 12, 8),
                                canRxId = 0x0C01C583,
                                canTxId = 0x0C01C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This target also has id 3, but its name and description
                                        // differ from the id 3 target in this product's Rectifier
                                        // Primary. Target ids are therefore not unique across the
                                        // table, and an id is meaningful only together with the
                                        // chain of names that produced it.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014", "16kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    },
                    new ProductType
                    {
                        def = new Definition(0, "Wind", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // The Wind Secondary uses 13 as its second GenMessage argument and
                                // 0x0D as the top byte of its CAN ids.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 13, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 13, 1, 1, 1, 12, 8),
                                canRxId = 0x0D01C581,
                                canTxId = 0x0D01C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Single flagged target, id 2, with controller id 0.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 13, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 13, 1, 2, 1, 12, 8),
                                canRxId = 0x0D01C583,
                                canTxId = 0x0D01C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Single flagged target, id 3, with controller id 1, the
                                        // same pair as the Solar Primary above.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014", "16kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    },
                }
            },
            new Product
            {
                def = new Definition(0, "FP S", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The fifth product has only a Rectifier type. Its Secondary carries the
                        // same field values as the fourth product's Rectifier Secondary, apart
                        // from the flags on its targets.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // This component's extension, messages and CAN ids equal those of
                                // the fourth product's Rectifier Secondary. The two stay
                                // independent objects, so an edit to one entry has to be repeated
                                // in the other if both should change.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Only the first of these four targets is flagged here;
                                        // the last one, id 20, is false. GetDefaultTargetId
                                        // returns 2, the same result as for the fourth product's
                                        // matching component, even though that component flags two
                                        // targets.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(13, "Texas TMS320F28035", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(14, "Texas TMS320F2803x 128kB", "128kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(14, "Texas TMS320F28032", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(15, "Texas TMS320F2803x 64kB", "64kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = false,
                                        def = new Definition(20, "Freescale MC56F84763", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(18, "Freescale MC56F84763", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 2, 1, 12, 8),
                                canRxId = 0x0501C583,
                                canTxId = 0x0501C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Both targets are flagged, ids 3 and 19.
                                        // GetDefaultTargetId returns 3 because the scan stops at
                                        // the first true flag.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014", "16kB flash size") }
                                        }
                                    },
                                    new Target
                                    {
                                        defaultTarget = true,
                                        def = new Definition(19, "Freescale MC56F84763", "Supports 128kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(18, "Freescale MC56F84763", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "Micropack", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The sixth product has two types, Rectifier and DC/DC.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // Single target, id 2, with controller id 0, so GetControllerNames
                                // returns one name.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This is the only target of this Secondary, so
                                        // GetDefaultTargetId and the single-name result of
                                        // GetTargetNames point to the same entry.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "a90",
                                partMessage = new GenMessage(0, 5, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 2, 1, 12, 8),
                                canRxId = 0x0501C582,
                                canTxId = 0x0501C602,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This Primary uses extension a90 and CAN ids ending in
                                        // 582 and 602, as the third product's Primary does. Its
                                        // target has id 12 and its controller has id 10.
                                        defaultTarget = true,
                                        def = new Definition(12, "Atmel Attiny861", "Supports 8kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(10, "Atmel Attiny861", "8kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    },
                    new ProductType
                    {
                        def = new Definition(0, "DC/DC", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // This DC/DC Secondary matches the fourth product's DC/DC
                                // Secondary field for field, including target id 2 and controller
                                // id 0.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 7, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 7, 1, 1, 1, 12, 8),
                                canRxId = 0x0701C581,
                                canTxId = 0x0701C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Single flagged target with id 2.
                                        defaultTarget = true,
                                        def = new Definition(2, "Freescale MC56F8037", "Supports 64kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(0, "Freescale MC56F8037", "64kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 7, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 7, 1, 2, 1, 12, 8),
                                canRxId = 0x0701C583,
                                canTxId = 0x0701C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Only one target here, id 3 with controller id 1. The
                                        // fourth product's DC/DC Primary lists a second, unflagged
                                        // target with id 16, so GetTargetNames returns different
                                        // lists for the two.
                                        defaultTarget = true,
                                        def = new Definition(3, "Freescale MC56F8014", "16kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8014", "16kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "Powerpack", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The seventh product has one Rectifier type with two components.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // Like the third product's Secondary, this Secondary uses
                                // extension sx and ids ending in 581 and 601.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "sx",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This target lists one controller, id 6, so
                                        // GetControllerNames returns an array of length one and
                                        // GetControllerId resolves only that name.
                                        defaultTarget = true,
                                        def = new Definition(1, "Freescale HCS12C", "Supports 32kB and 64kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(6, "Freescale HCS12C32", "32kB flash size") }
                                        }
                                    }
                                }
                            },
                            new Component
                            {   
                                def = new Definition(0, "Primary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "s",
                                partMessage = new GenMessage(0, 5, 1, 2, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 2, 1, 12, 8),
                                canRxId = 0x0501C583,
                                canTxId = 0x0501C603,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // This target has id 4, and its controller has id 1.
                                        // Controller id 1 is also used by differently named
                                        // controllers in other components, so a GetControllerId
                                        // result is meaningful only together with the names that
                                        // selected it.
                                        defaultTarget = true,
                                        def = new Definition(4, "Freescale MC56F8323", "Supports 32kB flash size"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(1, "Freescale MC56F8323", "32kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            },
            new Product
            {
                def = new Definition(0, "Minipack", ""),
                productTypes = new ProductType[]
                {
                    new ProductType
                    {
                        // The last product has one Rectifier type holding only a Secondary
                        // component. GetComponentNames therefore returns a single name, and any
                        // lookup for Primary under this product misses.
                        def = new Definition(0, "Rectifier", ""),
                        components = new Component[]
                        {
                            new Component
                            {
                                // This Secondary uses extension hex and the same three-controller
                                // target definition that appears under four Telecom components.
                                def = new Definition(0, "Secondary", ""),
                                communication = new Communication[] { Communication.CAN },
                                defaultCommunication = Communication.CAN,
                                addressRange = new AddressRange(1,96),
                                extension = "hex",
                                partMessage = new GenMessage(0, 5, 1, 1, 1, 12, 2),
                                targetMessage = new GenMessage(0, 5, 1, 1, 1, 12, 8),
                                canRxId = 0x0501C581,
                                canTxId = 0x0501C601,
                                canSpeed = new string[] { "125" },
                                targets = new Target[]
                                {
                                    new Target
                                    {
                                        // Target id 7 with controllers 11, 12 and 13, listed in
                                        // that order by GetControllerNames.
                                        defaultTarget = true,
                                        def = new Definition(7, "Atmel AT90CAN", "32kB, 64kB and 128kB flash sizes"),
                                        controllers = new Controller[]
                                        {
                                            new Controller(){ def = new Definition(11, "Atmel AT90CAN32", "32kB flash size") },
                                            new Controller(){ def = new Definition(12, "Atmel AT90CAN64", "64kB flash size") },
                                            new Controller(){ def = new Definition(13, "Atmel AT90CAN128", "128kB flash size") }
                                        }
                                    }
                                }
                            },
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Every lookup starts here. The method hands back the field itself rather than a copy, so
        /// each call sees the same array object. m_products is assigned only by its initializer in
        /// this class, so the result is not null as the class stands.
        /// </summary>
        private Product[] GetProducts()
        {
            return m_products;
        }

        /// <summary>
        /// Scans the products in array order and returns the productTypes array of the first one
        /// whose name equals productName. It returns null for an unknown name, and also for a null
        /// productName, because no product name in the table is null. Example: passing the fourth
        /// product's name returns its four-element type array. That array is the one stored in the
        /// tree, not a copy.
        /// </summary>
        private ProductType[] GetProductTypes(string productName)
        {
            // Goes through GetProducts rather than reading m_products directly, as every lookup in
            // the class does.
            Product[] products = GetProducts();
            // Guards the loop, so a null catalogue ends in the null return below rather than an
            // exception.
            if (products != null)
            {
                // Linear scan. With eight products the cost is negligible, and it repeats on every
                // call because nothing is cached.
                for (int i = 0; i < products.Length; i++)
                {
                    // String == in C# compares the characters ordinally, so a name that differs
                    // only in case or has a trailing space does not match.
                    if (products[i].def.name == productName)
                        return products[i].productTypes;
                }
            }
            // Reached both when no product matched and when the product array was null; callers
            // cannot tell these two cases apart.
            return null;
        }

        /// <summary>
        /// Resolves a product name and a product type name to the component array stored in the
        /// tree. After a matching product whose types all fail to match, the outer loop keeps
        /// scanning later products, so with repeated product names a later product could supply the
        /// type. With the table as written, the product name selects one product, and the result is
        /// null when that product lacks the type. Example: the second product's name with Telecom
        /// yields ten components, while the same name with Rectifier yields null.
        /// </summary>
        private Component[] GetComponents(string productName, string productTypeName)
        {
            // Every public component-level getter goes through this method, so a change here
            // affects all of them.
            Product[] products = GetProducts();
            if (products != null)
            {
                // Product names are compared first, so the type name is tested only inside
                // products whose name matches.
                for (int i = 0; i < products.Length; i++)
                {
                    if (products[i].def.name == productName)
                    {
                        // Reads productTypes.Length on the matched product without checking it for
                        // null. Every product entry must therefore set its productTypes array, as
                        // all entries in the table do.
                        for (int j = 0; j < products[i].productTypes.Length; j++)
                        {
                            // Returns on the first type whose name matches. Type names are
                            // distinct within each product here, so no later type is hidden.
                            if (products[i].productTypes[j].def.name == productTypeName)
                                return products[i].productTypes[j].components;
                        }
                    }
                }
            }
            // Reached when no product and type pair matched; GetTargets and the public getters all
            // rely on this null to signal the miss.
            return null;
        }

        /// <summary>
        /// Narrows the result of GetComponents to the targets of the first component whose name
        /// equals componentName. A miss at any of the three levels gives null. Example: the first
        /// product, Rectifier and Primary yield two targets, with ids 13 and 14.
        /// </summary>
        private Target[] GetTargets(string productName, string productTypeName, string componentName)
        {
            // Delegates the product and type matching to GetComponents, so the same case-sensitive
            // rules apply to all three names.
            Component[] components = GetComponents(productName, productTypeName);
            if (components != null)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    // Component names such as Secondary and Primary recur across many types but
                    // are distinct within each type in this table, so the first match here is the
                    // only match.
                    if (components[i].def.name == componentName)
                        return components[i].targets;
                }
            }
            return null;
        }

        /// <summary>
        /// Extends the chain by one more level and returns the controllers array of the first
        /// target whose name equals targetName. Example: a Telecom component whose target holds
        /// three controllers returns all three in their written order. A wrong name anywhere in the
        /// four-name chain yields null.
        /// </summary>
        private Controller[] GetControllers(string productName, string productTypeName, string componentName, string targetName)
        {
            // A null from GetTargets passes straight through as a null result, so callers do not
            // learn which of the four names failed.
            Target[] targets = GetTargets(productName, productTypeName, componentName);
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    // Target names are matched within one component only, so the same target name
                    // under another component is never reached from here.
                    if (targets[i].def.name == targetName)
                        return targets[i].controllers;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new string array on every call, holding the eight product names in table order.
        /// Callers may change this array without affecting the catalogue. That differs from
        /// GetCommunicationTypes and GetCanSpeeds, which return arrays held in the tree.
        /// </summary>
        public string[] GetProductNames()
        {
            // Reads the whole product array; every entry's name is copied, with no filtering.
            Product[] products = GetProducts();
            if (products != null)
            {
                // The array is sized from the product count, so its length always equals the
                // number of products, and every slot is filled by the loop.
                string[] names = new string[products.Length];
                for (int i = 0; i < products.Length; i++)
                {
                    // Copies only the string reference from each Definition; strings are
                    // immutable, so sharing them is harmless.
                    names[i] = products[i].def.name;
                }
                return names;
            }
            // Reached only if GetProducts returns null.
            return null;
        }

        /// <summary>
        /// Returns the names of a product's types in table order, or null for an unknown product
        /// rather than an empty array. Callers must check for null before reading Length. Example:
        /// the fourth product gives Rectifier, DC/DC, Solar and Wind.
        /// </summary>
        public string[] GetProductTypeNames(string productName)
        {
            // Uses the first-match rule of GetProductTypes, so the names come from the earliest
            // product with this name.
            ProductType[] productTypes = GetProductTypes(productName);
            if (productTypes != null)
            {
                // A fresh array sized to the type count, so edits by the caller stay local.
                string[] names = new string[productTypes.Length];
                for (int i = 0; i < productTypes.Length; i++)
                {
                    names[i] = productTypes[i].def.name;
                }
                return names;
            }
            // null covers both an unknown product name and a null one.
            return null;
        }

        /// <summary>
        /// Returns the communication array of the named component. It is the array object stored in
        /// the tree, so writing into the result alters what later calls return. Example: the first
        /// Telecom component gives two entries, USB then CAN; every other component gives a single
        /// CAN.
        /// </summary>
        public Communication[] GetCommunicationTypes(string productName, string productTypeName, string componentName)
        {
            // The same component scan as GetTargets, repeated here inline with a different field
            // read at the end.
            Component[] components = GetComponents(productName, productTypeName);
            if(components != null)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    // The first component with this name wins, as in every other component getter,
                    // so all getters agree on which component a name pair selects.
                    if (components[i].def.name == componentName)
                        return components[i].communication;
                }
            }
            // null marks a miss; a found component always returns its own non-null array in this
            // table.
            return null;
        }

        /// <summary>
        /// Returns the component's default communication kind, or Communication.Unknown when the
        /// product, type or component name does not match. Since the return type is an enum value,
        /// the miss is signalled by that member instead of null. In this table every component's
        /// default is also the first entry of its communication array.
        /// </summary>
        public Communication GetDefaultCommunication(string productName, string productTypeName, string componentName)
        {
            Component[] components = GetComponents(productName, productTypeName);
            if(components != null)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    if (components[i].def.name == componentName)
                        return components[i].defaultCommunication;
                }
            }
            // Callers must compare against Communication.Unknown to detect a miss. No component in
            // the table uses Unknown as its default, so this value means the names did not
            // resolve.
            return Communication.Unknown;
        }

        /// <summary>
        /// Returns the stored AddressRange of the named component, or a fallback built from 1 and
        /// 254 when nothing matches. Unlike most getters here, it has no distinct miss value, so a
        /// caller gets a usable range even for misspelled names.
        /// </summary>
        public AddressRange GetAddressRange(string productName, string productTypeName, string componentName)
        {
            // Resolves the component array first; a null here leads straight to the fallback
            // below.
            Component[] components = GetComponents(productName, productTypeName);
            if (components != null)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    // The returned object is the one held by the component entry, not a new
                    // instance.
                    if (components[i].def.name == componentName)
                        return components[i].addressRange;
                }
            }
            // A new AddressRange is created on every miss. No component in the table is built from
            // 1 and 254, so with this table a range holding those two numbers can only come from
            // this line.
            return new AddressRange(1,254);
        }
        /// <summary>
        /// Lists the names of all components of one product type in table order, in a fresh array,
        /// or returns null when the product or type is unknown. Example: the second product with
        /// Telecom yields ten names.
        /// </summary>
        public string[] GetComponentNames(string productName, string productTypeName)
        {
            // Depends entirely on GetComponents for the product and type match.
            Component[] components = GetComponents(productName, productTypeName);
            if (components != null)
            {
                // The result's length equals the component count, so the caller can index it
                // directly against later per-component calls.
                string[] names = new string[components.Length];
                for (int i = 0; i < components.Length; i++)
                {
                    names[i] = components[i].def.name;
                }
                return names;
            }
            return null;
        }

        /// <summary>
        /// Lists target names for one component in table order, or returns null on a miss. The
        /// order matters to callers, because GetDefaultTargetId picks the first flagged target in
        /// this same order.
        /// </summary>
        public string[] GetTargetNames(string productName, string productTypeName, string componentName)
        {
            // Goes through GetTargets, so all three names must match exactly.
            Target[] targets = GetTargets(productName, productTypeName, componentName);
            if (targets != null)
            {
                // A new array on every call; the Target objects themselves are not exposed.
                string[] names = new string[targets.Length];
                for (int i = 0; i < targets.Length; i++)
                {
                    names[i] = targets[i].def.name;
                }
                return names;
            }
            return null;
        }

        /// <summary>
        /// Returns the target id for a name within one component, or -1 when any of the four names
        /// misses. Example: the first product, Rectifier, Primary and the second target's name give
        /// 14. The same name can map to different ids under different components, so all four names
        /// are needed.
        /// </summary>
        public int GetTargetIdFromName(string productName, string productTypeName, string componentName, string targetName)
        {
            // A null from GetTargets skips the loop and reaches the -1 below.
            Target[] targets = GetTargets(productName, productTypeName, componentName);
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    // First match wins; target names are distinct within each component in this
                    // table.
                    if (targets[i].def.name == targetName)
                        return targets[i].def.id;
                }
            }
            // -1 is safe as a miss marker, because every target id in the table is zero or
            // positive.
            return -1;
        }

        /// <summary>
        /// Returns the id of the first target whose defaultTarget flag is true, or -1 when the
        /// names miss or no target is flagged. In this table every component flags its first
        /// target, so the result is always the first target's id. For example, it is 2 for the
        /// fourth product's Rectifier Secondary, although id 20 is flagged too.
        /// </summary>
        public int GetDefaultTargetId(string productName, string productTypeName, string componentName)
        {
            // Only the three names down to the component are needed; the target is chosen by flag,
            // not by name.
            Target[] targets = GetTargets(productName, productTypeName, componentName);
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    // Comparing with true behaves exactly like testing the bool directly.
                    if (targets[i].defaultTarget == true)
                        return targets[i].def.id;
                }
            }
            // With this table, -1 only appears when a name fails to match, since every component
            // has a flagged target.
            return -1;
        }

        /// <summary>
        /// Returns the component's canSpeed array of strings, which is the array stored in the
        /// tree. Every component lists the single entry 125, so callers converting to a number must
        /// do so themselves. A miss returns null.
        /// </summary>
        public string[] GetCanSpeeds(string productName, string productTypeName, string componentName)
        {
            // The same product and type resolution as the other component getters.
            Component[] components = GetComponents(productName, productTypeName);
            if (components != null)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    if (components[i].def.name == componentName)
                        return components[i].canSpeed;
                }
            }
            // null here means the names did not resolve; a found component never returns null in
            // this table.
            return null;
        }

        /// <summary>
        /// Returns the description of the named target within one component, or null when any name
        /// misses. Every target in the table has a non-empty description, so null reliably marks a
        /// miss.
        /// </summary>
        public string GetTargetDescriptionFromName(string productName, string productTypeName, string componentName, string targetName)
        {
            // Resolves the target list first; the description is then read from the Definition of
            // the first target whose name matches.
            Target[] targets = GetTargets(productName, productTypeName, componentName);
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    // Matches by name, not by id, so repeated ids elsewhere in the table do not
                    // affect the result.
                    if (targets[i].def.name == targetName)
                        return targets[i].def.description;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists controller names under one target in table order, in a fresh array, or returns
        /// null on a miss. Example: the Telecom targets with three controllers give three names,
        /// while most targets give one.
        /// </summary>
        public string[] GetControllerNames(string productName, string productTypeName, string componentName, string targetName)
        {
            // All four names pass through GetControllers, so a miss at any level ends in null.
            Controller[] controllers = GetControllers(productName, productTypeName, componentName, targetName);
            if (controllers != null)
            {
                // The result's length always equals the controller count of the matched target.
                string[] names = new string[controllers.Length];
                for (int i = 0; i < controllers.Length; i++)
                {
                    names[i] = controllers[i].def.name;
                }
                return names;
            }
            return null;
        }

        /// <summary>
        /// Returns the controller id for a controllerName under one target, or -1 when any of the
        /// five names misses. Example: the last product's three-controller target maps its second
        /// controller's name to 12. The same controller id can belong to differently named
        /// controllers elsewhere.
        /// </summary>
        public int GetControllerId(string productName, string productTypeName, string componentName, string targetName, string controllerName)
        {
            // The chain is resolved from the top again on every call; nothing from a previous
            // lookup is reused.
            Controller[] controllers = GetControllers(productName, productTypeName, componentName, targetName);
            if (controllers != null)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                    if (controllers[i].def.name == controllerName)
                        return controllers[i].def.id;
                }
            }
            // -1 never collides with a real id, since all controller ids in the table are zero or
            // positive.
            return -1;
        }

        /// <summary>
        /// Returns the description of a controller chosen by all five names, or null on a miss.
        /// Every controller entry has a non-empty description, so null only comes from a failed
        /// match.
        /// </summary>
        public string GetControllerDescription(string productName, string productTypeName, string componentName, string targetName, string controllerName)
        {
            // Same controller resolution as GetControllerId, so the two stay consistent for
            // identical arguments.
            Controller[] controllers = GetControllers(productName, productTypeName, componentName, targetName);
            if (controllers != null)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                    if (controllers[i].def.name == controllerName)
                        return controllers[i].def.description;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the extension string stored for the named component exactly as written, with its
        /// case kept. The table holds s, sx, a90, mhx, hex and S19, so a case-insensitive
        /// comparison, if one is needed, belongs to the caller. A miss returns null.
        /// </summary>
        public string GetComponentExtension(string product, string productTypeName, string component)
        {
            Component[] components = GetComponents(product, productTypeName);
            // The null test sits in the loop condition instead of an enclosing if. Because &&
            // short-circuits, components.Length is never read when components is null, and the
            // loop runs zero times.
            for (int i = 0; components != null && i < components.Length; i++)
            {
                // First component with a matching name, the same rule the other getters use.
                if (components[i].def.name == component)
                    return components[i].extension;
            }
            return null;
        }

        /// <summary>
        /// Copies the component's partMessage into the caller's variable and returns true, or
        /// returns false and leaves that variable as it was. As with any C# ref argument, the
        /// caller must assign message before the call. The bool, not the message, tells the caller
        /// whether a component was found.
        /// </summary>
        public bool GetComponentPartMessage(string product, string productTypeName, string component, ref GenMessage message)
        {
            // Here the product parameter holds the product name, as productName does in the other
            // methods.
            Component[] components = GetComponents(product, productTypeName);
            for (int i = 0; components != null && i < components.Length; i++)
            {
                if (components[i].def.name == component)
                {
                    // Assigned only inside the match branch, so on a miss the caller's prior value
                    // survives.
                    message = components[i].partMessage;
                    return true;
                }
            }
            // false covers an unknown product, type or component name alike.
            return false;
        }

        /// <summary>
        /// Follows the same pattern as GetComponentPartMessage but reads the component's
        /// targetMessage field. In every table entry the two messages differ only in their last
        /// argument, 8 here against 2 for the part message. Returns false and leaves message
        /// unchanged when nothing matches.
        /// </summary>
        public bool GetComponentControllerMessage(string product, string productTypeName, string component, ref GenMessage message)
        {
            Component[] components = GetComponents(product, productTypeName);
            for (int i = 0; components != null && i < components.Length; i++)
            {
                if (components[i].def.name == component)
                {
                    // The value comes from targetMessage; no field of that component is named
                    // after controllers.
                    message = components[i].targetMessage;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the component's canRxId into canId and returns true, or returns false and leaves
        /// canId unchanged. Example: the first product, Rectifier and Primary give 0x1501C583. The
        /// value is assigned to a uint, and every id in the table fits within that range.
        /// </summary>
        public bool GetComponentRxCanId(string product, string productTypeName, string component, ref uint canId)
        {
            Component[] components = GetComponents(product, productTypeName);
            for (int i = 0; components != null && i < components.Length; i++)
            {
                if (components[i].def.name == component)
                {
                    // Only reached for a matching component, so canId is untouched on every miss.
                    canId = components[i].canRxId;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The same lookup as GetComponentRxCanId but reading canTxId. Example: the same
        /// first-product Primary gives 0x1501C603. In every table entry the Tx id differs from the
        /// Rx id, so callers need both calls.
        /// </summary>
        public bool GetComponentTxCanId(string product, string productTypeName, string component, ref uint canId)
        {
            Component[] components = GetComponents(product, productTypeName);
            for (int i = 0; components != null && i < components.Length; i++)
            {
                if (components[i].def.name == component)
                {
                    // The assignment happens only on a match, so a false return leaves canId as
                    // the caller set it.
                    canId = components[i].canTxId;
                    return true;
                }
            }
            return false;
        }
    }
}
