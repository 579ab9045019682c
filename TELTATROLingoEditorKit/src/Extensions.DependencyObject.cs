/*
 * Walks up from a dependency object to its nearest ancestor of type T, or returns null when none
 * exists. The start object itself is never tested, because the do-while loop moves up one parent
 * before it checks the type.
 */
using System.Windows;

using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;


namespace TELTATRO.LingoEditorKit
{
    public static class Extensions_DependencyObject
    {
    
        public static T FindAncestor<T>(this DependencyObject self) where T : class
        {
            DependencyObject tmp = self;

            do
            {
                // Visual and Visual3D nodes step through the visual tree; any other node steps to
                // its logical parent.
                if ((tmp is Visual) || (tmp is System.Windows.Media.Media3D.Visual3D))
                {
                    tmp = VisualTreeHelper.GetParent(tmp);
                }
                else
                {
                    tmp = LogicalTreeHelper.GetParent(tmp);
                }
			}
			while ((tmp != null) && !(tmp is T));

            return tmp as T;
        }
      
    }

}
