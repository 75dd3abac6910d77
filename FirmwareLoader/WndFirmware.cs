/*
 * Runs the main window of a firmware update tool. The constructor builds a cascading menu from the
 * product catalog, with a product level, a type level only when a product has several type names,
 * and a component level. Each component item carries a ProductEntry, and clicking it stores the
 * product, type and component in fields that every later catalog lookup uses as its key. The
 * communication, speed and address controls then feed m_communication, m_iSpeed and m_iAddress.
 * Write starts FlashFunc on a separate STA thread, which opens the interface, checks the target
 * through VerifyProduct, builds the CAN ids and calls Flash. That worker then waits on
 * m_iProgress, which FlashCallback writes as the firmware wrapper reports progress.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Threading;
using System.Management;
using FWDLLNet;
using Products;
using System.IO.Ports;
using System.Reflection;

namespace FirmwareLoader
{
    /// <summary>
    /// Main window
    /// </summary>
    public partial class WndFirmware : Window
    {
        // Holds the products
        Products.Products m_products = new Products.Products();
        // Holds the context menu
        ContextMenu m_productMenu = new ContextMenu();
        // Holds the firmware
        FirmwareWrapper m_firmware = new FirmwareWrapper();
        // Holds the currently selected communication interface
        Communication m_communication = Communication.CAN;
        /// <summary>
        /// Product, type and component of the chosen target, set together in TargetClicked and
        /// passed as one key to each Products lookup.
        /// </summary>
        string m_sProduct = "";
        string m_sComponent = "";
        string m_sProductType = "";
        /// <summary>
        /// Text of the selected communication entry; for a serial entry it is the port name, and
        /// FlashFunc drops its first three characters to get the port number.
        /// </summary>
        string m_sCommunication = "";
        string m_sFile = "";
        /// <summary>
        /// Gates UpdateContent and Browse; it becomes true on the first target click and is never
        /// reset afterwards.
        /// </summary>
        bool m_bTargetSelected = false;
        /// <summary>
        /// Last address that VerifyAddress accepted; an invalid entry leaves the previous value
        /// here, so flashing still uses the old address.
        /// </summary>
        int m_iAddress = 1;
        /// <summary>
        /// Speed index 0 to 3 set by ChangedSpeed from the kbit text; it is passed to OpenCAN and
        /// is not used for serial.
        /// </summary>
        int m_iSpeed = 0;
        /// <summary>
        /// Written by FlashCallback and polled by FlashFunc; -1 and 100 are the two values that end
        /// the wait after Flash.
        /// </summary>
        int m_iProgress = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public WndFirmware()
        {
            // Named controls exist only after InitializeComponent, so menu setup and UpdateContent
            // must come after it.
            InitializeComponent();

            // Set title
            Title = string.Format("{0} {1}.{2} {3}", "Cydazo Firmware Loader", Assembly.GetExecutingAssembly().GetName().Version.Major, Assembly.GetExecutingAssembly().GetName().Version.Minor, "402209.003");
            
            // Subscribe to callback
            m_firmware.FirmwareStateChanged += FlashCallback;

            // Iterate through each product
            foreach (string product in m_products.GetProductNames())
            {
                // Create product menu item
                MenuItem menuItemProduct = new MenuItem();
                // Set name and tag
                menuItemProduct.Header = product;
                // Add to context menu. This will be product level
                m_productMenu.Items.Add(menuItemProduct);
                // Get typenames of product
                string[] productTypeNames = m_products.GetProductTypeNames(product);
                // If 1, no typename at all
                if (productTypeNames.Length == 1)
                {
                    // Get components of (only) typename
                    foreach (string component in m_products.GetComponentNames(product, productTypeNames[0]))
                    {
                        // Create menu item
                        MenuItem menuItemComponent = new MenuItem();
                        // With a single type name the type level is left out of the menu, so
                        // components hang directly under the product.
                        menuItemComponent.Header = component;
                        // Only leaf component items get the Click handler; product and type items
                        // just open submenus.
                        menuItemComponent.Click += TargetClicked;
                        // The single type name is still stored, because every catalog lookup needs
                        // the full product, type and component triple.
                        ProductEntry productEntry = new ProductEntry(product, productTypeNames[0], component);
                        menuItemComponent.Tag = productEntry;
                        menuItemProduct.Items.Add(menuItemComponent);
                    }
                }
                else if (productTypeNames.Length > 1)
                {
                    // Create intermediate level of product
                    foreach (string productType in productTypeNames)
                    {
                        // Create menu item
                        MenuItem menuItemProductType = new MenuItem();
                        // Intermediate type item; it gets no Click handler, so only its components
                        // can select a target.
                        menuItemProductType.Header = productType;
                        menuItemProduct.Items.Add(menuItemProductType);
                        // Proceed to components
                        foreach (string component in m_products.GetComponentNames(product, productType))
                        {
                            // Create menu item
                            MenuItem menuItemComponent = new MenuItem();
                            menuItemComponent.Header = component;
                            menuItemComponent.Click += TargetClicked;
                            // Each leaf records its own type, letting TargetClicked rebuild the
                            // key without walking up the menu tree.
                            ProductEntry productEntry = new ProductEntry(product, productType, component);
                            menuItemComponent.Tag = productEntry;
                            menuItemProductType.Items.Add(menuItemComponent);
                        }
                    }
                }
            }
            // Set button context menu
            buttonTarget.ContextMenu = m_productMenu;

            // No target is selected yet, so this call disables browse, write, communication, speed
            // and the address controls.
            UpdateContent();
            // Register with firmware
            m_firmware.RegisterCallback();
        }

        /// <summary>
        /// Callback for firmware
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="description"></param>
        private void FlashCallback(int progress, string description, int descriptionLength)
        {
            // Stored before any UI work so the waiting loop in FlashFunc sees the value at once.
            // Values at or below zero are messages and are logged. Zero also sets the bar to 0. -1
            // is logged but leaves the bar unchanged. 1 to 100 move the bar, and 100 ends the
            // wait.
            m_iProgress = progress;
            // If progress is zero or negative, this is a message. Post it in the log window
            if (progress <= 0)
            {
                // Post to log
                AddToLog(description);
            }
            // Update progressbar
            if (progress >= 0 && progress <= 100)
            {
                // Dispatcher.Invoke runs the update on the progress bar's thread and blocks the
                // caller until it has finished, so the callback may come from a thread other than
                // the UI thread.
                progressUpdate.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    progressUpdate.Value = progress;
                }));
            }
        }

        /// <summary>
        /// Post to log window
        /// </summary>
        /// <param name="line"></param>
        private void AddToLog(string line)
        {
            // Marshalled to the log control's thread because the worker thread and the firmware
            // callback both log; every entry ends with CRLF.
            textLog.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                textLog.Text += line;
                textLog.Text += "\r\n";
            }));
        }

        /// <summary>
        /// Event for button click to select target
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenTargetSelection(object sender, RoutedEventArgs e)
        {
            // Opening the menu in code lets a normal left click on the target button show it; a
            // WPF context menu otherwise opens only on right click.
            m_productMenu.PlacementTarget = this;
            m_productMenu.IsOpen = true;
        }

        /// <summary>
        /// Get comports
        /// </summary>
        /// <returns></returns>
        private List<string> GetAvailableComPorts()
        {
            // Lists serial ports through a WMI query of Win32_SerialPort, keeps only those whose
            // caption matches, and probes each by opening it. A ManagementException returns
            // whatever ports were collected up to that point.
            List<string> comPortNames = new List<string>();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SerialPort");
            try
            {
                foreach (ManagementObject queryObject in searcher.Get())
                {
                    string caption = (string)queryObject["Caption"];
                    // Only ports whose caption contains one of three fixed substrings are
                    // considered; any other serial device is ignored.
                    if (caption.Contains("CP210x") || caption.Contains("SmartPack") || caption.Contains("eNexus"))
                    {
                        string comPortName = (string)queryObject["DeviceId"];
                        try
                        {
                            // Probe open: a port that is busy or faulty throws and is silently
                            // skipped; a working port is closed right away so the firmware library
                            // can open it later.
                            SerialPort port = new SerialPort(comPortName);
                            port.Open();
                            if (port.IsOpen)
                            {
                                comPortNames.Add(comPortName);
                                port.Close();
                            }
                        }
                        catch (Exception)
                        {
                            // Port does not work
                        }
                    }
                }
                // May be empty when no matching port opens; TargetClicked then adds no serial
                // entries.
                return comPortNames;
            }
            catch (ManagementException)
            {
                return comPortNames;
            }
        }

        /// <summary>
        /// Event when a target is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TargetClicked(object sender, RoutedEventArgs e)
        {
            // Only leaf items subscribe to this handler, so the Tag is always the ProductEntry set
            // while the menu was built.
            MenuItem menuItem = (MenuItem)sender;
            ProductEntry productEntry = (ProductEntry)menuItem.Tag;
            // Store target
            m_sProduct = productEntry.Product;
            m_sProductType = productEntry.ProductType;
            m_sComponent = productEntry.Component;
            // From here on UpdateContent enables browse, communication and speed.
            m_bTargetSelected = true;
            // Set button text
            if (m_products.GetProductTypeNames(m_sProduct).Length > 1)
            {
                // The button shows the type level only when the menu had one, for example
                // "A->T1->C" for a product with two types but "A->C" for a product with a single
                // type.
                buttonTarget.Content = string.Format("{0}->{1}->{2}", m_sProduct, m_sProductType, m_sComponent);
            }
            else
            {
                buttonTarget.Content = string.Format("{0}->{1}", m_sProduct, m_sComponent);
            }
            // Clear file textfield
            textFile.Text = "";
            // The file is cleared because each component can require a different extension and a
            // different file.
            m_sFile = "";

            // Remove comboitems
            comboCommunication.Items.Clear();

            // Enable / disable address field
            VerifyAddress();
            // Get available communication types
            Communication[] commTypes = m_products.GetCommunicationTypes(m_sProduct, m_sProductType, m_sComponent);
            // The default interface only decides which entry is preselected; every interface type
            // in commTypes still gets its entries added.
            Communication commDefault = m_products.GetDefaultCommunication(m_sProduct, m_sProductType, m_sComponent);
            // Get address range
            AddressRange addrRange = m_products.GetAddressRange(m_sProduct, m_sProductType, m_sComponent);
            // The tooltip shows the inclusive range that VerifyAddress checks against.
            textAddress.ToolTip = string.Format("Address range = {0} - {1}", addrRange.low, addrRange.high);
            // Setting the text raises TextChanged, so VerifyAddress runs again against the new
            // range; the earlier call saw the old text.
            textAddress.Text = addrRange.low.ToString();
            // Enable / disable comm
            foreach (Communication comm in commTypes)
            {
                if (comm == Communication.CAN)
                {
                    // The Contains check keeps the CAN adapter entry single even if the catalog
                    // lists CAN more than once.
                    if (comboCommunication.Items.Contains("IXXAT USB-to-CAN Compact") == false)
                    {
                        comboCommunication.Items.Add("IXXAT USB-to-CAN Compact");
                        if (commDefault == Communication.CAN)
                        {
                            comboCommunication.SelectedItem = "IXXAT USB-to-CAN Compact";
                        }
                    }
                }
                else if (comm == Communication.USB)
                {
                    // Serial ports are enumerated and probed again on every target click, so ports
                    // plugged in later appear after reselecting the target.
                    List<string> availableComPorts = GetAvailableComPorts();
                    foreach (string availComPort in availableComPorts)
                    {
                        comboCommunication.Items.Add(availComPort);
                    }
                    // The first probed port is preselected only when USB is the default and at
                    // least one port answered.
                    if (commDefault == Communication.USB && availableComPorts.Count > 0)
                    {
                        comboCommunication.SelectedItem = availableComPorts[0];
                    }
                }
            }
            // Fallback when the default interface has no entry, for example default USB with no
            // ports but CAN available, so CAN gets selected.
            if (comboCommunication.SelectedIndex < 0 && comboCommunication.Items.Count > 0)
            {
                comboCommunication.SelectedIndex = 0;
            }
            // Update comboSpeed
            OnChangeInterface();
            // Update content status
            UpdateContent();
        }

        /// <summary>
        /// Update content availability
        /// </summary>
        private void UpdateContent()
        {
            // Write needs a target, a file, a selected interface and an address not marked red.
            // The background is compared against the same Brushes.Red instance that VerifyAddress
            // assigns.
            if (m_bTargetSelected == true)
            {
                buttonBrowse.IsEnabled = true;
                comboCommunication.IsEnabled = true;
                comboSpeed.IsEnabled = true;
                // Address, plus and minus controls are not set here; OnChangeInterface enables
                // them for CAN only.
                if (textFile.Text != "" && comboCommunication.SelectedIndex != -1 && textAddress.Background != Brushes.Red)
                {
                    buttonWrite.IsEnabled = true;
                }
                else
                {
                    buttonWrite.IsEnabled = false;
                }
            }
            else
            {
                // The no-target state disables every input except target selection.
                buttonBrowse.IsEnabled = false;
                buttonPlus.IsEnabled = false;
                textAddress.IsEnabled = false;
                comboCommunication.IsEnabled = false;
                buttonWrite.IsEnabled = false;
                buttonBrowse.IsEnabled = false;
                comboSpeed.IsEnabled = false;
                buttonMinus.IsEnabled = false;
            }
        }

        /// <summary>
        /// Event to increment address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlusAddress(object sender, RoutedEventArgs e)
        {
            try
            {
                // Increments only inside 1 to 254, so 254 becomes 255 and 255 stays 255. Writing
                // the text back raises TextChanged, which runs VerifyAddress. Non-numeric text is
                // left unchanged.
                int iAddress = int.Parse(textAddress.Text);
                if (iAddress < 255 && iAddress > 0)
                {
                    iAddress++;
                }
                textAddress.Text = iAddress.ToString();
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Verify address range
        /// </summary>
        private void VerifyAddress()
        {
            // Get address range
            AddressRange addrRange = m_products.GetAddressRange(m_sProduct, m_sProductType, m_sComponent);
            // Re-reads the range on every call because the target, and with it the range, may have
            // changed since the last edit.
            textAddress.ToolTip = string.Format("Address range = {0} - {1}", addrRange.low, addrRange.high);
            try
            {
                int iAddress = int.Parse(textAddress.Text);
                // Accepts any value within the inclusive range, or exactly 255 regardless of
                // range. With a range of 1 to 14, 7 and 255 pass, while 0 and 15 turn red.
                if ((iAddress <= addrRange.high && iAddress >= addrRange.low) || iAddress == 255)
                {
                    textAddress.Background = Brushes.White;
                    // m_iAddress changes only on a valid value, so FlashFunc and VerifyProduct
                    // never receive a red address.
                    m_iAddress = iAddress;
                }
                else
                {
                    textAddress.Background = Brushes.Red;
                }
            }
            catch (Exception)
            {
                // Empty or non-numeric text fails int.Parse and is marked invalid in the same way
                // as an out-of-range number.
                textAddress.Background = Brushes.Red;
            }
            // IsInitialized is false until initialization completes, so text changes raised while
            // the window is still being built skip UpdateContent.
            if (IsInitialized)
            {
                UpdateContent();
            }
        }

        /// <summary>
        /// Event when address is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeAddress(object sender, TextChangedEventArgs e)
        {
            // Every keystroke in the address box revalidates and may switch Write on or off.
            VerifyAddress();
        }

        /// <summary>
        /// Browse for firmware files.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browse(object sender, RoutedEventArgs e)
        {
            // The filter comes from the component's extension; for an extension "hex" the filter
            // becomes "Update files (.hex)|*.hex".
            if (m_bTargetSelected == true)
            {
                // Get specific extention
                string extension = m_products.GetComponentExtension(m_sProduct, m_sProductType, m_sComponent);
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // Set filter
                dlg.DefaultExt = string.Format(".{0}", extension);
                dlg.Filter = string.Format("Update files (.{0})|*.{1}", extension, extension);
                bool? result = dlg.ShowDialog();
                // ShowDialog returns a nullable bool; only true keeps the chosen path, so
                // cancelling leaves the previous file in place.
                if (result == true)
                {
                    textFile.Text = dlg.FileName;
                    m_sFile = textFile.Text;
                }
            }
            // Called even when the dialog is cancelled, so Write reflects the current file text.
            UpdateContent();
        }

        /// <summary>
        /// Disable certain parts of the interface during update
        /// </summary>
        /// <param name="enable"></param>
        private void EnableTargetSelections(bool enable)
        {
            // Called from the worker thread, so each control is changed through its own
            // dispatcher. Passing true also re-enables Write directly, without the checks in
            // UpdateContent.
            this.groupTarget.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.groupTarget.IsEnabled = enable;
            }));
            this.groupCommunication.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.groupCommunication.IsEnabled = enable;
            }));
            this.buttonWrite.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.buttonWrite.IsEnabled = enable;
            }));
        }

        /// <summary>
        /// Thread for flash
        /// </summary>
        private void FlashFunc()
        {
            // Runs on the worker thread started by Flash. It follows this order: clear the log,
            // lock the inputs, open the interface, verify the target, build the CAN ids, then
            // flash and wait. Every early exit unlocks the inputs first.
            int retVal = 0;
            UInt32 txCanId = 0;
            UInt32 rxCanId = 0;
            // Clear log window
            textLog.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                textLog.Clear();
            }));
            EnableTargetSelections(false);            
            // Clear a -1 left by an earlier update, so the check after opening sees only this open.
            m_iProgress = 0;
            // Open communication interface
            if (m_communication == Communication.CAN)
            {
                // A false return aborts before any verification; the arguments 0 and 1 are passed
                // through unchanged.
                if (m_firmware.OpenCAN(0, m_iSpeed, 1) == false)
                {
                    // Re-enable selection
                    EnableTargetSelections(true);
                    return;
                }
            }
            else
            {
                // Strips the first three characters of the port name, so "COM4" becomes "4" and
                // then port 4. A name that does not end in digits throws in Parse and is handled
                // by the catch.
                string sPort = m_sCommunication.Remove(0, 3);
                try
                {
                    int iPort = Int32.Parse(sPort);
                    if (m_firmware.OpenUART(iPort, 0) == false)
                    {
                        // Re-enable selection
                        EnableTargetSelections(true);
                        return;
                    }
                }
                catch (Exception)
                {
                    // Re-enable selection
                    EnableTargetSelections(true);
                    return;
                }
            }
            // m_iProgress was reset just before opening, so -1 here can only come from a callback
            // raised during this open.
            if (m_iProgress == -1)
            {
                // Re-enable selection
                EnableTargetSelections(true);
                return;
            }
            // Check product
            retVal = VerifyProduct();
            // VerifyProduct returns a positive target id to proceed; -1 (user cancel or no
            // targets) and zero skip flashing.
            if (retVal > 0)
            {
                // Get target Id's
                m_products.GetComponentRxCanId(m_sProduct, m_sProductType, m_sComponent, ref rxCanId);
                m_products.GetComponentTxCanId(m_sProduct, m_sProductType, m_sComponent, ref txCanId);
                // Clear Address
                rxCanId &= 0x1F00FFFFu;
                // The mask 0x1F00FFFF keeps bits 0 to 15 and 24 to 28 and clears bits 16 to 23,
                // which hold the address.
                txCanId &= 0x1F00FFFFu;
                // Set new address
                rxCanId |= (UInt32)(m_iAddress << 16);
                // The address goes into bits 16 to 23. For example, 0x05AB1234 with address 3
                // becomes 0x05001234 after masking and then 0x05031234.
                txCanId |= (UInt32)(m_iAddress << 16);

                // Get algorithm for transfer from hex
                int algorithm = m_firmware.GetAlgorithm(retVal, m_sFile);
                // A negative algorithm means the file and target id gave no transfer method, and
                // the update stops with a log line.
                if (algorithm >= 0)
                {
                    AddToLog("Updating firmware...");
                    // Resetting to 0 before the call makes the wait loop depend only on callbacks
                    // raised during Flash or after it, not on a stale value from an earlier step.
                    m_iProgress = 0;
                    // Flash! Blocking call.
                    m_firmware.Flash(algorithm, m_sFile, txCanId, rxCanId);
                    // Give the firmware .dll some time to warn or inform via the FlashCallback-function.
                    while (m_iProgress != -1 && m_iProgress != 100)
                    {
                        // Polls once a second after the blocking Flash call until the callback
                        // reports -1 or 100.
                        Thread.Sleep(1000);
                    }
                    // On -1 no completion line is written; the callback has already logged its
                    // message, because values at or below zero are logged.
                    if (m_iProgress == 100)
                    {
                        AddToLog("Update complete.");
                    }
                }
                else
                {
                    AddToLog(string.Format("Controller type {0} yielded no algorithm. Firmware update is canceled.", retVal));
                }
            }
            // Re-enable selection
            EnableTargetSelections(true);
        }

        /// <summary>
        /// Event to write firmware to target
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Flash(object sender, RoutedEventArgs e)
        {
            // Disabled at once so a second click cannot start another worker before
            // EnableTargetSelections runs.
            buttonWrite.IsEnabled = false;
            // Close interface
            m_firmware.Close();
            Thread thread = new Thread(FlashFunc);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            while (thread.IsAlive == false) ;
            // The worker must be STA because VerifyProduct shows message boxes and SelectTargetId
            // opens a WPF window on that thread.
            Thread.Sleep(1);
        }

        /// <summary>
        /// Verify that that update file and target fit together
        /// </summary>
        /// <returns></returns>
        int VerifyProduct()
        {
            // Runs on the worker thread and returns the target id to flash, or -1 to cancel. Part
            // numbers are read from the file and from the target; a mismatch, or a missing value
            // on either side, asks the user to continue. The id then comes from the single target
            // name, from the controller type read from the target, from the catalog default, or
            // from a manual choice.
            bool bGotTargetPartNumber = false;
            bool bGotTargetType = false;
            bool bGotUpdateFilePartNumber = false;
            int targetId = -1;
            byte controllerType = 0;
            string sTargetPartNumber = "";
            string sFilePartNumber = "";
            GenMessage msg = new GenMessage();
            // Verify software in file
            AddToLog("Retrieving software part number from file.");
            // The last argument 100 is passed unchanged to the firmware wrapper.
            if (m_firmware.GetFilePartNumber(m_sFile, out sFilePartNumber, 100))
            {
                bGotUpdateFilePartNumber = true;
            }
            // Get part number from target
            AddToLog("Retrieving software part number from the target.");
            if (m_products.GetComponentPartMessage(m_sProduct, m_sProductType, m_sComponent, ref msg) == true)
            {
                // The catalog message is addressed to the unit chosen in the address box; the cast
                // keeps only the low byte of the address.
                msg.systemIndex = (byte)m_iAddress;
                if (m_firmware.GetTargetPartNumber(msg.function, msg.system, msg.systemIndex, msg.subSystem, msg.subSystemIndex, msg.dataPoint, msg.dataElement, out sTargetPartNumber, 100))
                {
                    bGotTargetPartNumber = true;
                }
            }
            // Compare software part numbers
            string sTitle = "Software part number verification";
            string sBody = "The software part number check ensures that it is safe to update the software residing in the target with the selected update file. This is done by comparing the software part number in the update file with the software part number residing in the target.\r\n\r\n";
            if (bGotUpdateFilePartNumber)
            {
                if (bGotTargetPartNumber)
                {
                    // Both part numbers present and equal gives no prompt at all; any difference
                    // asks before continuing.
                    if (sFilePartNumber.CompareTo(sTargetPartNumber) != 0)
                    {
                        sBody += "The software part number in the update file does not match the software part number in the target. This means that you attempt to upload software not intended for this target.\r\n\r\nDo you really want to continue?";
                        if ((MessageBox.Show(sBody, sTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes))
                        {
                            AddToLog("Mismatch in software part number. User opted to continue software update.");
                        }
                        else
                        {
                            AddToLog("Mismatch in software part number. User opted to cancel software update.");
                            return -1;
                        }
                    }
                }
                else
                {
                    sBody += "No software part number was received from the target.\r\nThis usually means that the target runs from bootloader or there is no communication with the target. You can continue if you are sure that the update file is correct.\r\n\r\nDo you want to proceed?";
                    if ((MessageBox.Show(sBody, sTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes))
                    {
                        AddToLog("No software part number was received from target. User opted to continue software update.");
                    }
                    else
                    {
                        AddToLog("No software part number was received from target. User opted to cancel software update.");
                        return -1;
                    }
                }
            }
            else
            {
                sBody += "No software part number was found in the update file. This usually means that the update file was generated before software part number checking was activated in the firmware loader. You can continue if you are sure that the update file is correct.\r\n\r\nDo you want to proceed?";
                if ((MessageBox.Show(sBody, sTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes))
                {
                    AddToLog("No software part was found in update file. User opted to continue software update.");
                }
                else
                {
                    AddToLog("No software part was found in update file. User opted to cancel software update.");
                    return -1;
                }
            }
            
            // The number of target names decides the path: more than one needs a controller query,
            // exactly one is used directly, and none cancels with -1.
            string[] targetNames = m_products.GetTargetNames(m_sProduct, m_sProductType, m_sComponent);
            // If more than one target, proceed to get controller
            if (targetNames.Length > 1)
            {
                // Get controller type
                AddToLog("Retrieving controller type from the target.");
                // The same msg object is reused; only the fields filled by the catalog and
                // systemIndex matter for this query.
                if (m_products.GetComponentControllerMessage(m_sProduct, m_sProductType, m_sComponent, ref msg) == true)
                {
                    msg.systemIndex = (byte)m_iAddress;
                    if (m_firmware.GetTargetControllerType(msg.function, msg.system, msg.systemIndex, msg.subSystem, msg.subSystemIndex, msg.dataPoint, msg.dataElement, out controllerType))
                    {
                        // The controller byte becomes the target id; a value of 0 is treated as a
                        // bootloader and leads to a manual choice.
                        targetId = controllerType;
                        bGotTargetType = true;
                    }
                }
                // Without a controller type, a part number read earlier shows that the target
                // answered, so the catalog default id is used instead of asking.
                if (bGotTargetType)
                {
                    if (targetId > 0)
                    {
                        // Found app controller, continue as normal app
                        return targetId;
                    }
                    else
                    {
                        // Found controller in bootloader. Manual selection required
                        return SelectTargetId(targetNames);
                    }
                }
                else
                {
                    // Could not find controller type
                    if (bGotTargetPartNumber)
                    {
                        // Got part number of target. This means that it is running in application.
                        return m_products.GetDefaultTargetId(m_sProduct, m_sProductType, m_sComponent);
                    }
                    else
                    {
                        // Manual selection required
                        return SelectTargetId(targetNames);
                    }
                }
            }
            else if (targetNames.Length == 1)
            {
                // No alternatives
                return m_products.GetTargetIdFromName(m_sProduct, m_sProductType, m_sComponent, targetNames[0]);
            }
            else
            {
                // No alternatives at all
                return -1;
            }
        }

        /// <summary>
        /// Select target by window
        /// </summary>
        /// <param name="targets"></param>
        /// <returns></returns>
        int SelectTargetId(string[] targets)
        {
            // Main window geometry belongs to the UI thread, so each value is read through the
            // dispatcher into these locals before the dialog is placed.
            double posLeft = 0;
            double posTop = 0;
            double width = 0;
            double height = 0;
            
            // The dialog is created and shown on the calling worker thread, which is why
            // FlashFunc's thread is STA.
            WndTarget wndTarget = new WndTarget();
            wndTarget.Target = m_sComponent;
            foreach (string target in targets)
            {
                wndTarget.AddAlgorithm(target);
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                posLeft = this.Left;
            }));
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                posTop = this.Top;
            }));
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                width = this.Width;
            }));
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                height = this.Height;
            }));

            // Centers the dialog over the main window; with Left 100, Width 800 and a dialog width
            // of 300, the dialog's Left becomes 100 + (400 - 150) = 350.
            wndTarget.Left = posLeft + (width / 2 - wndTarget.Width / 2);
            wndTarget.Top = posTop + (height / 2 - wndTarget.Height / 2);
            // Only the OK button sets DialogResult true; closing or cancelling returns -1 and
            // FlashFunc skips flashing.
            bool? result = wndTarget.ShowDialog();
            if (result == true)
            {
                string algorithm = wndTarget.Algorithm;
                return m_products.GetTargetIdFromName(m_sProduct, m_sProductType, m_sComponent, algorithm);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Do at interface change
        /// </summary>
        void OnChangeInterface()
        {
            // Check null first
            string sCommType = (string)comboCommunication.SelectedValue;
            // SelectedValue is null while the combo is cleared or empty, for example during
            // TargetClicked; only the label is reset then.
            if (sCommType == null) { speedLabel.Content = "Speed: "; return; }
            m_sCommunication = sCommType;
            comboSpeed.Items.Clear();
            // The CAN entry is recognised by substring; every other entry is treated as a serial
            // port name.
            if (sCommType.Contains("IXXAT"))
            {
                speedLabel.Content = "Speed (kbit):";
                string[] speedTypes = m_products.GetCanSpeeds(m_sProduct, m_sProductType, m_sComponent);
                foreach (string speed in speedTypes)
                {
                    comboSpeed.Items.Add(speed);
                }
                m_communication = Communication.CAN;
                // The address applies to CAN only, so its controls are enabled only for the CAN
                // entry.
                textAddress.IsEnabled = true;
                buttonMinus.IsEnabled = true;
                buttonPlus.IsEnabled = true;
            }
            else
            {
                speedLabel.Content = "Speed (baud):";
                // Serial offers one fixed rate; ChangedSpeed does not map it, so m_iSpeed keeps
                // its last CAN value, which serial does not use.
                comboSpeed.Items.Add("38400");
                m_communication = Communication.USB;
                textAddress.IsEnabled = false;
                buttonMinus.IsEnabled = false;
                buttonPlus.IsEnabled = false;
            }
            if (comboSpeed.Items.Count > 0)
            {
                // Selecting the first speed raises SelectionChanged, so ChangedSpeed updates
                // m_iSpeed right away.
                comboSpeed.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Event at interface change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangedInterface(object sender, SelectionChangedEventArgs e)
        {
            OnChangeInterface();
        }

        /// <summary>
        /// Event when speed is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangedSpeed(object sender, SelectionChangedEventArgs e)
        {
            if (comboSpeed.SelectedItem == null) { return; }
            // Maps 125, 250, 500 and 1000 kbit to 0, 1, 2 and 3; any other text leaves m_iSpeed
            // unchanged.
            if ((string)comboSpeed.SelectedValue == "125") { m_iSpeed = 0; }
            else if ((string)comboSpeed.SelectedValue == "250") { m_iSpeed = 1; }
            else if ((string)comboSpeed.SelectedValue == "500") { m_iSpeed = 2; }
            else if ((string)comboSpeed.SelectedValue == "1000") { m_iSpeed = 3; }
        }

        /// <summary>
        /// Event for closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // In the shown code groupTarget is disabled only by EnableTargetSelections while
            // FlashFunc runs, so it serves as the update-in-progress flag.
            if (groupTarget.IsEnabled != true)
            {
                MessageBox.Show("You must wait until the firmware update is complete to exit the application.",
                "Wait until update is complete",
                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                e.Cancel = true;
            }
            else
            {
                // Closing the interface on exit releases the CAN or serial port the firmware
                // wrapper opened.
                m_firmware.Close();
            }
        }
        /// <summary>
        /// Decrement address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinusAddress(object sender, RoutedEventArgs e)
        {
            try
            {
                // Decrements only while above 1, so 1 stays 1; there is no upper bound here, so
                // 300 becomes 299 and VerifyAddress then judges it.
                int iAddress = int.Parse(textAddress.Text);
                if (iAddress > 1)
                {
                    iAddress--;
                }
                textAddress.Text = iAddress.ToString();
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Event when the log text is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textLog_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
