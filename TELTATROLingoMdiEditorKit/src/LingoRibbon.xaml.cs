using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;
using TELTATRO.XmlTextKit;
namespace TELTATRO.LingoMdiEditorKit
{
    public partial class LingoRibbon : Ribbon
    {
        public LingoRibbon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hover handling for the table gallery is passed straight to XmlTextViewModel; the ribbon
        /// itself keeps no table-size state.
        /// </summary>
        private void InsertTableGallery_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            XmlTextViewModel.InsertTableGallery_PreviewMouseMove(sender, e);
        }

        /// <summary>
        /// When selecting a table size with the InsertTable button, insert a table of that 
        /// size at the cursor.
        /// </summary>
        private void InsertTableGalleryItem_Selected(object sender, RoutedEventArgs e)
        {
            // Table insertion is done by XmlTextViewModel, so the ribbon stays a thin forwarder.
            XmlTextViewModel.InsertTableGalleryItem_Selected(sender, e);
        }
    }
}
