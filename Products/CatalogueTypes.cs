/*
 * Plain data types describing a product catalogue as a tree: a Product holds ProductTypes, each
 * ProductType holds Components, each Component holds Targets, and each Target holds Controllers,
 * all labelled by a shared Definition. Every type here is a struct, so assigning one copies its
 * fields, but the arrays inside are references and stay shared between copies.
 */
using System;

namespace Products
{
    /// <summary>
    /// Members are numbered implicitly from zero in declaration order, so Unknown is 0 and is the
    /// value of default(ProcessorFamily); inserting or reordering members changes every later
    /// number.
    /// </summary>
    internal enum ProcessorFamily
    {
        Unknown,
        Freescale_HCS12C,
        Freescale_MCF56F8037,
        Freescale_MC56F8014,
        Freescale_MC56F8323,
        Freescale_HCS12P,
        Texas_TMS320F28,
        Atmel_CAN90,
        Atmega16,
        Atmega8535,
        Fujitsu_MB90,
        Fujitsu_MB96,
        Atmel_Tiny861,
        Target_Texas_TMS320F28035,
        Target_Texas_TMS320F28032,
        Target_Freescale_Kinetis512,
        Target_Freescale_MC56F8014_16k,
        Target_Texas_TMS320F28034,
        Target_Microchip_DSPIC33EP256MU810,
        Target_Freescale_MC56F84763_Primary,
        Target_Freescale_MC56F84763_Secondary,
        Target_Freescale_Kinetis256,
    };

    /// <summary>
    /// No Unknown member here, so default(Processor) is Freescale_MC56F8037, the member numbered 0.
    /// </summary>
    internal enum Processor
    {
        Freescale_MC56F8037,
        Freescale_MC56F8014,
        Fujitsu_MB90F546,
        Fujitsu_MB90F345,
        Fujitsu_MB96F346,
        Fujitsu_MB96F348,
        Freescale_HCS12C32,
        Freescale_HCS12C64,
        Freescale_HCS12P64,
        Atmel_Atmega8535,
        Atmel_Attiny861,
        Atmel_At90Can32,
        Atmel_At90Can64,
        Atmel_At90Can128,
        Texas_TMS320F2803x_128K,
        Texas_TMS320F2803x_64K,
        Freescale_Kinetis_512K,
        Freescale_MC56F8014_16k,
        Freescale_MC56F84763,
        Freescale_Kinetis_256K,
    };

    /// <summary>
    /// Unknown is last, so an unset Communication field reads as USB (0), not Unknown.
    /// </summary>
    public enum Communication
    {
        USB,
        CAN,
        Unknown
    };

    /// <summary>
    /// A default Definition has id 0 and null name and description.
    /// </summary>
    public struct Definition
    {
        public Definition(
            int id,
            String name,
            String description)
        {
            this.id = id;
            this.name = name;
            this.description = description;
        }

        public int id;                  // Component Id
        public String name;             // Name of component
        public String description;      // Description of component
    };

    /// <summary>
    /// Seven byte fields, each limited to 0 to 255.
    /// </summary>
    public struct GenMessage
    {
        public GenMessage(
            byte function,
            byte system,
            byte systemIndex,
            byte subSystem,
            byte subSystemIndex,
            byte dataPoint,
            byte dataElement)
        {

            this.function       = function;         // Function
            this.system         = system;           // System
            this.systemIndex    = systemIndex;      // System Index
            this.subSystem      = subSystem;        // SubSystem
            this.subSystemIndex = subSystemIndex;   // SubSystem Index
            this.dataPoint      = dataPoint;        // Data Point
            this.dataElement    = dataElement ;     // Data Element
        }
        public byte function;
        public byte system;
        public byte systemIndex;
        public byte subSystem;
        public byte subSystemIndex;
        public byte dataPoint;
        public byte dataElement;
    };

    /// <summary>
    /// Both bounds are bytes, so a range spans at most 0 to 255; the constructor does not check
    /// that low is at most high.
    /// </summary>
    public struct AddressRange
    {
        public AddressRange(
            byte low,
            byte high)
        {
            this.low = low;
            this.high = high;
        }

        public byte low;                // Low address for component
        public byte high;               // High address for component
    };


    /// <summary>
    /// In a default Component every array and string field is null, so callers must allocate them
    /// before indexing.
    /// </summary>
    public struct Component
    {
        public Definition def;                  // Component definition
        public Communication[] communication;   // Communication available 
        /// <summary>
        /// Nothing ties this value to the communication array; unset, it reads as USB.
        /// </summary>
        public Communication defaultCommunication;
        public AddressRange addressRange;       // Address range of component
        public String extension;                // String extension for file names of target
        public GenMessage partMessage;          // General message for Part Type message
        public GenMessage targetMessage;        // General message for target messages
        /// <summary>
        /// CAN identifiers kept as unsigned 32-bit values.
        /// </summary>
        public uint canTxId;
        public uint canRxId;
        public String[] canSpeed;
        public Target[] targets;
    }

    public struct Controller
    {
        public Definition def;
    };

    public struct Target
    {
        /// <summary>
        /// Each Target carries its own flag, so nothing limits how many targets in an array are
        /// marked as default.
        /// </summary>
        public bool defaultTarget;
        public Definition def;
        public Controller[] controllers;
    };

    public struct ProductType
    {
        public Definition def;
        /// <summary>
        /// Null until assigned, like the other arrays in this tree.
        /// </summary>
        public Component[] components;
    };

    public struct Product
    {
        public Definition def;
        public ProductType[] productTypes;
    };
}
