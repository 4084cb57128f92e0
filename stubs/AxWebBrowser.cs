// Stand-in for Internet Explorer's WebBrowser ActiveX control (AxSHDocVw.AxWebBrowser), which has
// no COM host under Mono: it keeps the address it was sent to in LocationURL and renders nothing.
using System.Windows.Forms;
namespace AxSHDocVw
{
	public class AxWebBrowser : System.Windows.Forms.Control
	{
		private string _locationURL = "";
		public string LocationURL { get{return _locationURL;} }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			_locationURL = URL;
		}
	}
}
