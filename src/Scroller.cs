using System.Windows.Forms;
using System.IO;
namespace TelePrompt
{
	/// <summary>
	/// The prompter window: shows the page that Form1 writes into the working folder.
	/// </summary>
	public class Scroller : System.Windows.Forms.Form
	{
		const string PAGE_FILE_NAME = "Prompter.tmp.html";
		public AxSHDocVw.AxWebBrowser axWebBrowser1;

		public Scroller()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
			this.SuspendLayout();
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser1.Location = new System.Drawing.Point(0, 0);
			this.axWebBrowser1.Name = "axWebBrowser1";
			this.axWebBrowser1.TabIndex = 0;
			// 
			// Scroller
			// 
			this.Controls.Add(this.axWebBrowser1);
			this.Name = "Scroller";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Scroller";
			this.Load += new System.EventHandler(this.Scroller_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void Scroller_Load(object sender, System.EventArgs e)
		{
			object empty = null;
			this.axWebBrowser1.Navigate( Path.GetFullPath( PAGE_FILE_NAME ), ref empty, ref empty, ref empty, ref empty );
		}
	}
}
