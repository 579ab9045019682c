using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using System.Xml.XPath;

namespace TELTATRO.LingoControlsKit
{
}
