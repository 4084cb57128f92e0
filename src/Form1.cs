/*
 * Teleprompter settings form: the user types a speech and picks its size, colours, speed and
 * mirroring, and Start turns the text into a JPEG and a filled-in HTML page. button1_Click saves
 * the text to Speech.txt, then calls PrintText twice over the shared _text/_offset cursor. The
 * first pass draws on a throwaway bitmap 90% of the form wide, only to measure the widest line and
 * the total height; the second draws onto a bitmap of exactly that size. NextChar feeds PrintText
 * one character at a time and folds Environment.NewLine into a single marker, so _offset must be
 * reset to 0 before each pass. The image name, sizes, colour, speed and flip flag are then put
 * into the Prompter.tmp template, and the result is shown in a Scroller form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Text;
namespace TelePrompt
{
	public class Form1 : System.Windows.Forms.Form
	{
		const string TEXT_FILE_NAME = "Speech.txt";
		const string IMAGE_FILE_NAME = "Speech.jpg";
		const string HTML_FILE_NAME = "Prompter.tmp";
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown ScrollSpeed;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbOrientation;
		private System.Windows.Forms.RadioButton NoFlip;
		private System.Windows.Forms.RadioButton HorizFlip;
		private System.Windows.Forms.RadioButton verticalFlip;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox ddBgColor;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label Msg;
		private System.Windows.Forms.ComboBox ddFontColor;
		private System.Windows.Forms.CheckBox cbxCentered;
		private System.Windows.Forms.ComboBox ddFontSize;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.CheckBox cbxFullScreen;

		// Paste [Reverse]] where to flip text for image
		// Paste image file name [[ImageFile]] into HTML_FILE_NAME prior to image loading

		private int TextExtentX = 0;
		/// <summary>
		/// Pixel size of the rendered speech, written by PrintText: X is the widest line measured
		/// so far and Y is where the image ends below the closing marker. button1_Click sizes the
		/// JPEG from them.
		/// </summary>
		private int TextExtentY = 0;

		public bool VerticalMirror { get{return verticalFlip.Checked;} }
		public bool HorzMirror { get{return HorizFlip.Checked;} }
		/// <summary>
		/// Sentinels returned by NextChar; both are negative, so they can never collide with a char
		/// code, which is 0 or above.
		/// </summary>
		private const int Eos = -1;
		private const int NewLine = -2;
		/// <summary>
		/// Entries of the FontSizeList setting, each "label=points"; the labels fill ddFontSize,
		/// and FontSize maps the selected label back to points.
		/// </summary>
		private string[] FontSizeItems = null;
		private string _fontName = "Verdana";
		public string FontName { get{return _fontName;} set{_fontName=value;} }
		public int FontSize
		{
			get
			{
				// Falls back to 24 when no label matches, comparing without regard to case. A
				// matching entry whose number fails to parse is skipped and the search goes on, so
				// with "Big=x;big=36" and Big selected the result is 36.
				int rtnFontSize = 24;
				foreach(string fsize in FontSizeItems)
				{
					string[] keyVal = fsize.Split( '=' );
					if( keyVal[0].ToLower() == ddFontSize.SelectedItem.ToString().ToLower() )
					{
						try
						{
							rtnFontSize = Convert.ToInt32(keyVal[1]);
						}
						catch
						{
							continue;
						}
						break;
					}
				}
				return rtnFontSize;
			}
		}

		/// <summary>
		/// Maps the font colour name, ignoring case, to a stock brush; any name not listed gives
		/// black.
		/// </summary>
		public Brush CurrentBrush 
		{ get{ switch ( ddFontColor.SelectedItem.ToString().ToLower() )
				 {
					case  "white": return Brushes.White;
					case "black" : return Brushes.Black; 
					case "navy" : return Brushes.Navy; 
					case "gray" : return Brushes.Gray; 
					case "green" : return Brushes.Green; 
					case "yellow" : return Brushes.Yellow;
					case "blue" : return Brushes.Blue;
					default: return Brushes.Black;
				 } 
			} 
		}
		/// <summary>
		/// Same name mapping as CurrentBrush, but returns a Color for Graphics.Clear and the
		/// Scroller background; unknown names give black.
		/// </summary>
		public Color BgColor
		{ get{ switch ( ddBgColor.SelectedItem.ToString().ToLower() )
				 { case  "white": return Color.White; 
					 case "black" : return Color.Black; 
					 case "navy" : return Color.Navy; 
					 case "gray" : return Color.Gray; 
					 case "green" : return Color.Green; 
					 case "yellow" : return Color.Yellow;
					 case "blue" : return Color.Blue;
					 default: return Color.Black; 
				 } 
			  } 
		}

		/// <summary>
		/// _text and _offset form the read cursor that NextChar advances. _text holds the speech
		/// while drawing and is later reused for the template contents. _font is created on each
		/// Start click.
		/// </summary>
		private string  _text = "";
		private Font	_font = null;
		private int	_offset = 0;

		/// <summary>
		/// Compares the characters at _offset with Environment.NewLine without consuming them; with
		/// a two-character newline and one character left, it returns false at once.
		/// </summary>
		private bool NextCharIsNewLine() 
		{
			int neededChars = System.Environment.NewLine.Length;
			int remaining = _text.Length - _offset;
			if ( remaining < neededChars ) 
				return false;

			char[] cNewlines = System.Environment.NewLine.ToCharArray();
			for (int i = 0; i < neededChars; i++) 
			{
				if (_text[_offset + i] != cNewlines[i])
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the next character code and advances _offset by one. It returns NewLine after
		/// skipping the whole newline sequence, or Eos once _offset reaches the end. A lone '\n'
		/// that does not match Environment.NewLine comes back as an ordinary character.
		/// </summary>
		private int NextChar() 
		{
			if (_offset >= _text.Length) 
				return Eos;

			if (NextCharIsNewLine()) 
			{
				_offset += System.Environment.NewLine.Length;
				return NewLine;
			}

			return _text[_offset++];
		}

		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			StreamReader lastText;
			// pre-populate text if exists
			if( File.Exists( TEXT_FILE_NAME ) )
			{
				// read file back into textbox
				lastText = new StreamReader( TEXT_FILE_NAME );
				// Restores the speech saved by the last Start click; the path is relative, so it
				// resolves against the current working directory.
				textBox1.Text = lastText.ReadToEnd();
				lastText.Close();
			}
			else
			{	// preload speech text box with edit instructions
				textBox1.Text = "Enter your speech text here! - " +
								   "Copy and Paste Enabled";
			}

			// set defaults
			NoFlip.Checked = true;
			ddFontColor.SelectedIndex = 0;	// white font
			ddBgColor.SelectedIndex = 0;	// black background
			ScrollSpeed.Value = 7;		// from 1 to 10
			// Each ';'-separated item is split on '='; only the label part goes into the
			// drop-down.
			string FontSizeSetting = ConfigurationSettings.AppSettings[ "FontSizeList" ];
			FontSizeItems = FontSizeSetting.Split(';') ;
			foreach(string fsize in FontSizeItems)
			{
				string[] keyVal = fsize.Split( '=' );
				ddFontSize.Items.Add(keyVal[0]);
			}
			// Selects the second label, so the setting needs at least two entries or this
			// assignment throws.
			ddFontSize.SelectedIndex = 1;
			string defaultBrowser = ConfigurationSettings.AppSettings[ "MyBrowser" ];
			// The sponsor address falls back to a built-in default when the setting is absent or
			// empty; linkLabel1_LinkClicked repeats the same fallback.
			string sponsorLink = ConfigurationSettings.AppSettings["SponsorLink"];
			if( sponsorLink == null || sponsorLink.Length == 0 )
			{
				sponsorLink = "www.sponsor-site.example";
			}
			linkLabel1.Text = "If you find this software useful, please support us by linking " + sponsorLink + " on your website.";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ScrollSpeed = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.gbOrientation = new System.Windows.Forms.GroupBox();
			this.verticalFlip = new System.Windows.Forms.RadioButton();
			this.HorizFlip = new System.Windows.Forms.RadioButton();
			this.NoFlip = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.ddBgColor = new System.Windows.Forms.ComboBox();
			this.ddFontColor = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbxCentered = new System.Windows.Forms.CheckBox();
			this.cbxFullScreen = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.Msg = new System.Windows.Forms.Label();
			this.ddFontSize = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.ScrollSpeed)).BeginInit();
			this.gbOrientation.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(16, 72);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(432, 456);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "txtSpeech";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 56);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Speech Text";
			// 
			// ScrollSpeed
			// 
			this.ScrollSpeed.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ScrollSpeed.Location = new System.Drawing.Point(544, 120);
			this.ScrollSpeed.Maximum = new System.Decimal(new int[] {
																		10,
																		0,
																		0,
																		0});
			this.ScrollSpeed.Minimum = new System.Decimal(new int[] {
																		1,
																		0,
																		0,
																		0});
			this.ScrollSpeed.Name = "ScrollSpeed";
			this.ScrollSpeed.Size = new System.Drawing.Size(40, 20);
			this.ScrollSpeed.TabIndex = 2;
			this.ScrollSpeed.Value = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label2.Location = new System.Drawing.Point(456, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Scroll Speed";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbOrientation
			// 
			this.gbOrientation.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.gbOrientation.Controls.Add(this.verticalFlip);
			this.gbOrientation.Controls.Add(this.HorizFlip);
			this.gbOrientation.Controls.Add(this.NoFlip);
			this.gbOrientation.Location = new System.Drawing.Point(464, 144);
			this.gbOrientation.Name = "gbOrientation";
			this.gbOrientation.Size = new System.Drawing.Size(128, 100);
			this.gbOrientation.TabIndex = 4;
			this.gbOrientation.TabStop = false;
			this.gbOrientation.Text = "Orientation";
			// 
			// verticalFlip
			// 
			this.verticalFlip.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.verticalFlip.Location = new System.Drawing.Point(16, 64);
			this.verticalFlip.Name = "verticalFlip";
			this.verticalFlip.TabIndex = 2;
			this.verticalFlip.Text = "Vertical Flip";
			// 
			// HorizFlip
			// 
			this.HorizFlip.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.HorizFlip.Location = new System.Drawing.Point(16, 40);
			this.HorizFlip.Name = "HorizFlip";
			this.HorizFlip.TabIndex = 1;
			this.HorizFlip.Text = "Horizontal Flip";
			// 
			// NoFlip
			// 
			this.NoFlip.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.NoFlip.Location = new System.Drawing.Point(16, 16);
			this.NoFlip.Name = "NoFlip";
			this.NoFlip.TabIndex = 0;
			this.NoFlip.Text = "Standard";
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label3.Location = new System.Drawing.Point(464, 256);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Background Color";
			// 
			// ddBgColor
			// 
			this.ddBgColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ddBgColor.Items.AddRange(new object[] {
														   "Black",
														   "White",
														   "Yellow",
														   "Green",
														   "Blue"});
			this.ddBgColor.Location = new System.Drawing.Point(464, 272);
			this.ddBgColor.Name = "ddBgColor";
			this.ddBgColor.Size = new System.Drawing.Size(121, 21);
			this.ddBgColor.TabIndex = 7;
			// 
			// ddFontColor
			// 
			this.ddFontColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ddFontColor.Items.AddRange(new object[] {
															 "White",
															 "Black",
															 "Yellow",
															 "Green",
															 "Blue"});
			this.ddFontColor.Location = new System.Drawing.Point(464, 328);
			this.ddFontColor.Name = "ddFontColor";
			this.ddFontColor.Size = new System.Drawing.Size(121, 21);
			this.ddFontColor.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label4.Location = new System.Drawing.Point(464, 312);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "Font Color";
			// 
			// cbxCentered
			// 
			this.cbxCentered.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.cbxCentered.Checked = true;
			this.cbxCentered.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxCentered.Location = new System.Drawing.Point(472, 360);
			this.cbxCentered.Name = "cbxCentered";
			this.cbxCentered.TabIndex = 10;
			this.cbxCentered.Text = "Text Centered";
			// 
			// cbxFullScreen
			// 
			this.cbxFullScreen.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.cbxFullScreen.Location = new System.Drawing.Point(472, 392);
			this.cbxFullScreen.Name = "cbxFullScreen";
			this.cbxFullScreen.TabIndex = 11;
			this.cbxFullScreen.Text = "Full Screen";
			// 
			// button1
			// 
			this.button1.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.button1.Location = new System.Drawing.Point(464, 448);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 48);
			this.button1.TabIndex = 12;
			this.button1.Text = "Start";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Msg
			// 
			this.Msg.ForeColor = System.Drawing.Color.Red;
			this.Msg.Location = new System.Drawing.Point(112, 56);
			this.Msg.Name = "Msg";
			this.Msg.Size = new System.Drawing.Size(464, 16);
			this.Msg.TabIndex = 14;
			this.Msg.Text = "Set this window size to desired scrolling text area - BEFORE starting.";
			this.Msg.Visible = false;
			// 
			// ddFontSize
			// 
			this.ddFontSize.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ddFontSize.Location = new System.Drawing.Point(520, 88);
			this.ddFontSize.Name = "ddFontSize";
			this.ddFontSize.Size = new System.Drawing.Size(64, 21);
			this.ddFontSize.TabIndex = 16;
			// 
			// label6
			// 
			this.label6.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label6.Location = new System.Drawing.Point(464, 88);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 16);
			this.label6.TabIndex = 15;
			this.label6.Text = "Text Size";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(128, -8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(336, 50);
			this.pictureBox1.TabIndex = 17;
			this.pictureBox1.TabStop = false;
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(8, 536);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(167, 16);
			this.linkLabel1.TabIndex = 18;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkLabel1.Text = "sponsor-site.example ";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(608, 566);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.cbxCentered);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.ddFontSize);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.Msg);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.cbxFullScreen);
			this.Controls.Add(this.ddFontColor);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.ddBgColor);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.gbOrientation);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ScrollSpeed);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "MirrorScript Teleprompter Software";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.ScrollSpeed)).EndInit();
			this.gbOrientation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// start main form
			Application.Run(new Form1());
		}

		/// <summary>
		/// The order matters: the text is saved first, the measuring pass sets TextExtentX/Y, and
		/// only then can the JPEG bitmap be sized. Every early exit restores the default cursor.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			_offset = 0;
			// TextExtentX only grows inside PrintText, so it is cleared here to keep a previous,
			// wider speech from widening this image; TextExtentY is overwritten by each pass.
			TextExtentX = 0;

			if( textBox1.Text.Length == 0 )
			{
				Cursor = Cursors.Default;
				Msg.Visible = true;
				Msg.Text = "Must Have Text to display!";
				return;
			}

			// remove then write new text
			if( File.Exists( TEXT_FILE_NAME ) )
			{
				File.Delete( TEXT_FILE_NAME );
			}
			StreamWriter newText = File.CreateText( TEXT_FILE_NAME );
			newText.Write( textBox1.Text );
			newText.Close();

			_text = textBox1.Text;
			_font = new Font( _fontName, FontSize );

			// Measuring pass: the 25-pixel height only clips the drawing, since just the widths
			// and the final offset matter. 90% of the form width sets where lines wrap.
			Bitmap bmp = new Bitmap( (int)(this.Width * .9), 25 );
			Graphics g = System.Drawing.Graphics.FromImage(bmp);
			PrintText(bmp, g);
			g.Dispose();
			bmp.Dispose();
			// Rewinds the cursor so the second PrintText call reads the speech from the start
			// again.
			_offset = 0;

			// Post process to jpg for html
			Bitmap jpgBmp = null;
			try
			{
				// The image is exactly the measured extent. A zero width, as with text made only
				// of line breaks, makes the Bitmap constructor throw and lands in the catch below.
				jpgBmp = new Bitmap( TextExtentX, TextExtentY );
				g = System.Drawing.Graphics.FromImage( jpgBmp );
				g.Clear( BgColor );
				PrintText( jpgBmp, g );

				// save jpg into exe folder.
				jpgBmp.Save( IMAGE_FILE_NAME, System.Drawing.Imaging.ImageFormat.Jpeg );
				g.Dispose();
				_font.Dispose();
			}
			catch( Exception ex )
			{
				Cursor = Cursors.Default;
				MessageBox.Show( "Unable to process text as requested, typical causes are relationship of window size, amount of text and font size!\n\n" + ex.Message, 
					"Error Processing Text!" );
				return;
			}

			if( jpgBmp == null )
			{
				Cursor = Cursors.Default;
				MessageBox.Show( "Unable to draw speech text as requested!", "Text Error" );
				return;
			}

			// read from .tmp file
			if( File.Exists( HTML_FILE_NAME ) )
			{
				// read file for update existing, from root folder
				StreamReader lastText = new StreamReader( HTML_FILE_NAME );
				_text = lastText.ReadToEnd();
				lastText.Close();
			}
			else
			{
				Cursor = Cursors.Default;
				Msg.Visible = true;
				Msg.Text = "System Error:  Unable to locate Template!";
				return;
			}

			// find [[ImageFile]] and write file name
			_text = _text.Replace( "[[ImageFile]]", IMAGE_FILE_NAME );

			// Replace in font appropriate color
			_text = _text.Replace( "[[BgColor]]", ddBgColor.SelectedItem.ToString() );
			// Replace with Reverse for horizontal flip
			_text = _text.Replace( "[[Reverse]]", HorizFlip.Checked.ToString().ToLower() );
			// Scroll speed - invert so bigger is faster, never below 10
			int flippedSpeed = (10 - Convert.ToInt32(ScrollSpeed.Value))*10;
			// Speed 7 gives (10-7)*10 = 30, speed 1 gives 90, and speed 10 gives 0, which is
			// raised to the floor of 10.
			int validMin = System.Math.Max(flippedSpeed,10);
			_text = _text.Replace( "[[ScrollSpeed]]", validMin.ToString() );
			_text = _text.Replace( "[[ImageHeight]]", jpgBmp.Height.ToString() );
			_text = _text.Replace( "[[ImageWidth]]", jpgBmp.Width.ToString() );
			jpgBmp.Dispose();


			// The filled-in page is written to Prompter.tmp.html, replacing any earlier copy; the
			// template itself is only read.
			string newFile = HTML_FILE_NAME + ".html";
			// remove then write new replacement html file
			if( File.Exists( newFile ) )
			{
				File.Delete( newFile );
			}
			newText = File.CreateText( newFile );
			newText.Write( _text );
			newText.Close();

			// start scrolling form
			Scroller SpeechLayer = new Scroller();
			SpeechLayer.BackColor = BgColor;

			// Full screen covers the whole primary monitor without a border. Otherwise the
			// prompter window takes this form's position and client size, which is why Msg tells
			// the user to size this window before starting.
			if( cbxFullScreen.Checked )
			{
				SpeechLayer.FormBorderStyle = FormBorderStyle.None;
				SpeechLayer.WindowState = FormWindowState.Maximized;
				SpeechLayer.Top = 0;
				SpeechLayer.Left = 0;
				SpeechLayer.Size = new Size( Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height );
			}
			else
			{
				// Move prompt form to main form location and size
				SpeechLayer.Location = this.Location;
				SpeechLayer.ClientSize = this.ClientSize;
				SpeechLayer.axWebBrowser1.ClientSize = this.ClientSize;
			}
			SpeechLayer.Show();

			// normalize cursor
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Greedy word wrap: characters build up in lineBuilder until a line break, the end of the
		/// text, or a measured width over the bitmap width, then the line is drawn and topOffset
		/// moves down by lineHeight. Whitespace is recorded but not measured, so trailing spaces
		/// never force a wrap. An empty line still advances topOffset, which keeps blank lines in
		/// the speech as gaps.
		/// </summary>
		private void PrintText(Bitmap bmp, Graphics g) 
		{
			float	totalWidth  = bmp.Width;
			float	totalHeight = bmp.Height;
			float	extentX = 0;

			float	pageX		= 0;
			float	pageY		= 0;


			float leftMargin = pageX;
			float topOffset = pageY;

			StringBuilder lineBuilder = new StringBuilder(256);
			StringFormat	sf = StringFormat.GenericTypographic;

			sf.FormatFlags = StringFormatFlags.DisplayFormatControl;

			float[] rgiTabs = { 30, 60, 90 };
			sf.SetTabStops(0, rgiTabs);

			RectangleF	origin;
			Brush	theBrush = CurrentBrush;
			
			// Height of one line of the font, measured from a single "X"; doubled, it gives the
			// line pitch, and it is also the height of the first line's drawing box.
			SizeF sz = g.MeasureString("X", _font, 1, sf);

			// set 2 lines between as default
			float lineHeight = sz.Height * 2;

			int iLastWhiteSpace = -1;
			int ch = Eos;

			while (true) 
			{
				ch = NextChar();
				if (ch != NewLine && ch != Eos) 
				{
					char c = Convert.ToChar(ch);
					lineBuilder.Append(c);
					if (c == ' ' || c == '\t') 
					{
						iLastWhiteSpace = lineBuilder.Length-1;
						continue;
					}
				}

				if (lineBuilder.Length > 0) 
				{
					// Measures the whole line so far; TextExtentX keeps the widest result, even
					// one measured just before the line is cut back below.
					sz = g.MeasureString( lineBuilder.ToString(), _font, int.MaxValue, StringFormat.GenericTypographic );
					extentX = sz.Width;
					TextExtentX = Math.Max((int)extentX,TextExtentX);
				}


				if (ch == Eos || extentX > totalWidth || ch == NewLine) 
				{
					if( extentX > totalWidth ) 
					{
						if (iLastWhiteSpace != -1) 
						{ // wrap at whitespace
                            // Wrap at the last space by giving the characters after it back to the
                            // cursor. For example, if the final d pushes "hello world" over the
                            // width, with the space at index 5 and 11 characters, _offset moves
                            // back 11-5-1 = 5 and the line keeps "hello ".
                            _offset -= (lineBuilder.Length - iLastWhiteSpace - 1);
							lineBuilder.Length = iLastWhiteSpace+1;
						}
						else
						{ 	// draw to max of width per text pixel
							// With no space to break at, only the last character is dropped and
							// the cursor rewinds one, so a long word is split at the width.
							lineBuilder.Length -= 1;
							_offset--;
						}
					}
					if (lineBuilder.Length > 0) 
					{
						sf.Alignment = cbxCentered.Checked ? StringAlignment.Center : StringAlignment.Near;

						// The first line's box is one text height tall, and later boxes are a full
						// lineHeight.
						origin = new RectangleF(leftMargin, topOffset, totalWidth, (topOffset < 1) ? sz.Height : lineHeight);
						g.DrawString(lineBuilder.ToString(), _font, theBrush, origin, sf);
					}
					topOffset  += lineHeight;
					pageY  += lineHeight;
					lineBuilder.Length = 0;
					extentX = 0;
					iLastWhiteSpace = -1;
				}

				if (ch == Eos ) 
				{
					break;
				}
			}

			origin = new RectangleF(leftMargin, topOffset, totalWidth, pageY);
			sf.Alignment = StringAlignment.Center;
			// The closing marker is drawn in red on the row after the last text line, centred
			// whatever the Text Centered box says.
			g.DrawString(  "-finis-" , _font, Brushes.Red, origin, sf );
			// -finis- stands on its own line below the text, and the image ends below it.
			TextExtentY = Convert.ToInt32(origin.Y + lineHeight);

			// Mirror text for back of jpg if using vertical or horizontal flip
			if( VerticalMirror )
				bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
			// Mirrors top to bottom (FlipY) when Horizontal Flip is chosen, while the Vertical
			// Flip option above mirrors left to right (FlipX); as radio buttons in one group, at
			// most one of them applies.
			if( HorzMirror )
				bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// launch sponsor URL from the SponsorLink configuration setting
			string sponsorLink = ConfigurationSettings.AppSettings["SponsorLink"];
			if( sponsorLink == null || sponsorLink.Length == 0 )
			{	// in case they forget this setting!
				sponsorLink = "www.sponsor-site.example";
			}
			// Process.Start is given the bare configured address, so the shell chooses the program
			// that opens it.
			Process.Start( sponsorLink );
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
	
		}
	}
}
