/*
 * Drives Form1 through its named controls the way a user would, then checks what it leaves behind:
 * the saved Speech.txt, the rendered Speech.jpg, the filled-in Prompter.tmp.html page and the
 * Scroller window pointed at that page. Each test's constructor makes the working directory a
 * fresh temporary folder. Tests run one at a time because that directory is shared by the whole
 * process. Start shows the form and clicks button1 while a timer closes stray modal dialogs, and
 * Dispose closes every Scroller a test opened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace TelePrompt.Tests
{
	/// <summary>
	/// Form1 reads and writes its files in the working folder, so each test gets a new one.
	/// </summary>
	public class Form1Tests : IDisposable
	{
		public Form1Tests()
		{
			string folder = Path.Combine(Path.GetTempPath(), "TelePrompt.Tests", Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
		}

		public void Dispose()
		{
			// ToArray takes a snapshot first, because closing a form changes Application.OpenForms
			// while it would still be enumerated.
			foreach (Scroller prompter in Application.OpenForms.OfType<Scroller>().ToArray())
				prompter.Close();
		}

		/// <summary>
		/// The true argument searches nested containers as well; an unknown name throws
		/// IndexOutOfRangeException and a wrong type throws InvalidCastException, so a renamed
		/// control fails the test loudly.
		/// </summary>
		static T Find<T>(Form1 form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Presses Start as a user would, on the shown form. A MessageBox would block the run, so
		/// any modal window still open after a few seconds is closed and the test goes on to fail.
		/// </summary>
		static void Start(Form1 form)
		{
			form.Show();
			// The timer is disposed as soon as PerformClick returns, so it can only tick while the
			// click handler is still running inside a nested message loop, such as a MessageBox.
			using (Timer guard = new Timer())
			{
				guard.Interval = 3000;
				guard.Tick += delegate
				{
					foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
						open.Close();
				};
				guard.Start();
				Find<Button>(form, "button1").PerformClick();
			}
		}

		static void CopyTemplate()
		{
			// The template ships beside the test assembly; without this copy Start stops at the
			// template check.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Prompter.tmp"), "Prompter.tmp");
		}

		[Fact]
		public void StartShowsLastSpeechFontSizeListAndSponsor()
		{
			using (Form1 form = new Form1())
			{
				Assert.Equal("Enter your speech text here! - Copy and Paste Enabled", Find<TextBox>(form, "textBox1").Text);
			}
			// Written between the two forms so only the second constructor finds it; the first,
			// with no file, showed the default prompt.
			File.WriteAllText("Speech.txt", "Friends, Romans, countrymen");
			using (Form1 form = new Form1())
			{
				Assert.Equal("Friends, Romans, countrymen", Find<TextBox>(form, "textBox1").Text);
				ComboBox sizes = Find<ComboBox>(form, "ddFontSize");
				Assert.Equal(new[] { "Small", "Medium", "Large", "Huge" }, sizes.Items.Cast<string>());
				Assert.Equal(1, sizes.SelectedIndex);
				Assert.Equal(36, form.FontSize);
				Assert.Contains("linking www.sponsor-site.example on your website", Find<LinkLabel>(form, "linkLabel1").Text);
			}
		}

		[Fact]
		public void StartSavesSpeechDrawsImageWritesPageAndOpensPrompter()
		{
			CopyTemplate();
			string speech = "Four score and seven years ago" + Environment.NewLine + "our fathers brought forth" + Environment.NewLine + "on this continent";
			using (Form1 form = new Form1())
			{
				Find<TextBox>(form, "textBox1").Text = speech;
				Find<ComboBox>(form, "ddFontSize").SelectedItem = "Small";
				Find<RadioButton>(form, "HorizFlip").Checked = true;
				Find<ComboBox>(form, "ddFontColor").SelectedItem = "Yellow";
				Find<ComboBox>(form, "ddBgColor").SelectedItem = "White";
				Start(form);

				Assert.Equal(speech, File.ReadAllText("Speech.txt"));
				string page = File.ReadAllText("Prompter.tmp.html");
				// No "[[" may survive, so every bracketed marker in the template was replaced.
				Assert.DoesNotContain("[[", page);
				int firstWidth;
				using (Bitmap image = new Bitmap("Speech.jpg"))
				{
					// The tag's width and height must match the bitmap actually saved.
					Assert.Contains("<img src=\"Speech.jpg\" width=\"" + image.Width + "\" height=\"" + image.Height + "\">", page);
					firstWidth = image.Width;
				}
				Assert.Contains("bgcolor=\"White\"", page);
				Assert.Contains("var reverse = true;", page);
				Assert.Contains("}, 30 );", page);
				Scroller prompter = Application.OpenForms.OfType<Scroller>().Single();
				// Scroller's Load navigated to the page's full path, which the browser control
				// records in LocationURL.
				Assert.Equal(Path.GetFullPath("Prompter.tmp.html"), prompter.axWebBrowser1.LocationURL);

				// A shorter speech started again gets a narrower image.
				Find<TextBox>(form, "textBox1").Text = "Amen";
				Start(form);
				using (Bitmap image = new Bitmap("Speech.jpg"))
				{
					// One short word against three longer lines must come out under half the first
					// width, which shows the image is resized on each run.
					Assert.True(image.Width < firstWidth / 2, image.Width + " of " + firstWidth);
				}
			}
		}

		[Fact]
		public void StartStopsWithoutTextOrTemplate()
		{
			using (Form1 form = new Form1())
			{
				Label msg = Find<Label>(form, "Msg");
				Find<TextBox>(form, "textBox1").Text = "";
				Start(form);
				Assert.Equal("Must Have Text to display!", msg.Text);
				// Empty text stops before anything is written, not even Speech.txt.
				Assert.Empty(Directory.GetFiles("."));

				Find<TextBox>(form, "textBox1").Text = "Hello world";
				Start(form);
				Assert.Equal("System Error:  Unable to locate Template!", msg.Text);
				Assert.False(File.Exists("Prompter.tmp.html"));
				Assert.Empty(Application.OpenForms.OfType<Scroller>());
			}
		}

		[Theory]
		[InlineData(1)]
		[InlineData(3)]
		public void ImageHoldsEveryLineThenFinis(int lineCount)
		{
			CopyTemplate();
			using (Form1 form = new Form1())
			{
				Find<TextBox>(form, "textBox1").Text = string.Join(Environment.NewLine, new[] { "Hello world", "Ask not what", "your country" }.Take(lineCount));
				Start(form);
			}
			// White text on black: count the bands of rows holding white, and find the first red row.
			int bands = 0, lastWhiteRow = -1, firstRedRow = -1;
			using (Bitmap image = new Bitmap("Speech.jpg"))
			{
				// A band starts at a white row whose previous row had no white; lines at rows
				// 10-20 and 30-40 give 2 bands. The thresholds allow for JPEG blurring the pure
				// colours.
				for (int y = 0; y < image.Height; y++)
				{
					bool white = false, red = false;
					for (int x = 0; x < image.Width; x++)
					{
						Color pixel = image.GetPixel(x, y);
						white |= pixel.R > 200 && pixel.G > 200 && pixel.B > 200;
						red |= pixel.R > 200 && pixel.G < 80 && pixel.B < 80;
					}
					if (white && lastWhiteRow != y - 1)
						bands++;
					if (white)
						lastWhiteRow = y;
					if (red && firstRedRow < 0)
						firstRedRow = y;
				}
			}
			Assert.Equal(lineCount, bands);
			// Strictly greater, so red sharing a row with text would fail.
			Assert.True(firstRedRow > lastWhiteRow, "-finis- must follow the last line");
		}

		[Fact]
		public void BlueFontAndBackgroundAreBlue()
		{
			using (Form1 form = new Form1())
			{
				Find<ComboBox>(form, "ddFontColor").SelectedItem = "Blue";
				Find<ComboBox>(form, "ddBgColor").SelectedItem = "Blue";
				// The cast assumes CurrentBrush is a SolidBrush and throws otherwise.
				Assert.Equal(Color.Blue, ((SolidBrush)form.CurrentBrush).Color);
				Assert.Equal(Color.Blue, form.BgColor);
			}
		}
	}
}
