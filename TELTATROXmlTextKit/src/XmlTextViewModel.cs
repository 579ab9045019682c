// Stands in for the box renderer's ribbon model (TELTATRO.XmlTextKit): the stand-in's views show
// only and hold no cursor, so the insert-table gallery inserts nothing (LingoRibbon.xaml wires
// neither handler to a gallery either).
using System.Windows;
using System.Windows.Input;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// The ribbon's insert-table gallery.
    /// </summary>
    public static class XmlTextViewModel
    {
        public static void InsertTableGallery_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        public static void InsertTableGalleryItem_Selected(object sender, RoutedEventArgs e)
        {
        }
    }
}
