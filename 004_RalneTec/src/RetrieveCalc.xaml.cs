/*
 * Shows a dialog that lists saved calculations from the CalcHistory folder under the application
 * base directory whose file names start with the given selection index, in the reverse of the
 * order Directory.GetFiles returns them. Opening a row returns its file name through FileToOpen
 * and DialogResult; deleting a row removes both the file and the row.
 */
using RalneTec.Classes_etc;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using Elysium.Controls;

namespace RalneTec
{
    public partial class RetrieveCalc : Elysium.Controls.Window
    {
        public string FileToOpen { get; private set; }

        public RetrieveCalc(int selectionIndex, Type type)
        {
            InitializeComponent();
            FillDataGrid(selectionIndex, type);
        }

        /// <summary>
        /// Each file is deserialized with the given type and cast to ProjectSaver, so the type must
        /// be ProjectSaver or derive from it. The prefix is matched as text, so index 1 also picks
        /// up files starting with 12.
        /// </summary>
        private void FillDataGrid(int selectionIndex, Type type)
        {
            var deserializer = new DataContractSerializer(type);
            ProjectSaver projSaver;

            string fileNamePrefix = selectionIndex.ToString();
            int i = 1;

            string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/", fileNamePrefix + "*");
            Array.Reverse(files);
            foreach (var fileName in files)
            {
                using (Stream stream = File.OpenRead(fileName))
                {
                    projSaver = (ProjectSaver)deserializer.ReadObject(stream);
                }
                // Ref_Nr is padded to five digits, so 42 becomes "00042"; NR counts from 1 in
                // display order.
                OldCalculationsList.Items.Add(new
                {
                    NR = i++,
                    Last_Save = File.GetLastWriteTime(fileName),
                    Filename = Path.GetFileName(fileName),
                    Ref_Nr = projSaver.ReferenceNumber.ToString("00000"),
                    Calculator = projSaver.UserName
                });
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OldCalculationsList.SelectedItem == null)
                return;

            // dynamic reads the property of the anonymous row object; FileToOpen holds only the
            // file name, not the folder.
            FileToOpen = (string)((dynamic)OldCalculationsList.SelectedItem).Filename;
            DialogResult = true;
            Close();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (OldCalculationsList.SelectedItem == null)
                return;

            FileToOpen = (string)((dynamic)OldCalculationsList.SelectedItem).Filename;
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + FileToOpen);
            // The remaining rows keep their old NR numbers after this removal.
            OldCalculationsList.Items.RemoveAt(OldCalculationsList.SelectedIndex);
        }
    }
}
