using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FirmwareLoader
{
    /// <summary>
    /// Interaction logic for WndTarget.xaml
    /// </summary>
    public partial class WndTarget : Window
    {
        /// <summary>
        /// Shown read-only as the dialog header and set before ShowDialog.
        /// </summary>
        public string Target { get; set; }
        private string m_sAlgorithm;
        /// <summary>
        /// Stays null until the combo selection changes. OnLoaded selects the first item, so it is
        /// set whenever the list is not empty.
        /// </summary>
        public string Algorithm { get { return m_sAlgorithm; } }
        private List<string> m_sList = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public WndTarget()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Add an algorithm to the selection list
        /// </summary>
        /// <param name="algorithm"></param>
        public void AddAlgorithm(string algorithm)
        {
            // Items must be added before the dialog loads. OnLoaded copies the list into the combo
            // only once.
            m_sList.Add(algorithm);
        }

        /// <summary>
        /// Clear the selection list
        /// </summary>
        public void ClearAlgorithms()
        {
            m_sList.Clear();
        }

        /// <summary>
        /// Event on selection of algorithm in combooBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectedAlgorithm(object sender, SelectionChangedEventArgs e)
        {
            m_sAlgorithm = (string)comboAlgorithm.SelectedValue;
        }

        /// <summary>
        /// Ok button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult already closes a modal window, so the Close call after it
            // changes nothing.
            this.DialogResult = true; 
            this.Close(); 
        }

        /// <summary>
        /// Cancel window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// On loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set header
            this.textTarget.Text = Target;
            // Fill combobox
            foreach (string algorithm in m_sList)
            {
                comboAlgorithm.Items.Add(algorithm);
            }
            if (comboAlgorithm.Items.Count > 0)
            {
                // Preselecting the first item fires SelectedAlgorithm, so OK without a user choice
                // still returns a name.
                comboAlgorithm.SelectedIndex = 0;
            }
        }
    }
}
