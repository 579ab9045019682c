using System.Windows;
using System.Windows.Input;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// The ribbon's insert-table gallery: each item's content is a size "rows x columns". The
    /// size the mouse is over is shown as the one to insert; selecting an item asks for a table
    /// of its size (TableRequested).
    /// </summary>
    public static class XmlTextViewModel
    {
        /// <summary>
        /// The size under the mouse, "rows x columns"; null when the mouse is over none.
        /// </summary>
        public static string HoveredTableSize { get; private set; }

        /// <summary>
        /// Raised with the rows and columns of the table the user chose.
        /// </summary>
        public static event System.Action<int, int> TableRequested;

        public static void InsertTableGallery_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement over = e.OriginalSource as FrameworkElement;
            HoveredTableSize = over == null || over.DataContext == null ? null : over.DataContext.ToString();
        }

        public static void InsertTableGalleryItem_Selected(object sender, RoutedEventArgs e)
        {
            FrameworkElement item = e.OriginalSource as FrameworkElement;
            string[] size = (item == null || item.DataContext == null ? string.Empty : item.DataContext.ToString()).Split('x');
            int rows;
            int columns;
            System.Action<int, int> requested = TableRequested;
            if (size.Length == 2 && int.TryParse(size[0].Trim(), out rows) && int.TryParse(size[1].Trim(), out columns) && requested != null)
            {
                requested(rows, columns);
            }
        }
    }
}
