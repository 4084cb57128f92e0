using System;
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
	public class Form1Tests
	{
		public Form1Tests()
		{
			string folder = Path.Combine(Path.GetTempPath(), "TelePrompt.Tests", Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
		}

		static T Find<T>(Form1 form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void StartShowsLastSpeechAndFontSizeList()
		{
			using (Form1 form = new Form1())
			{
				Assert.Equal("Enter your speech text here! - Copy and Paste Enabled", Find<TextBox>(form, "textBox1").Text);
			}
			File.WriteAllText("Speech.txt", "Friends, Romans, countrymen");
			using (Form1 form = new Form1())
			{
				Assert.Equal("Friends, Romans, countrymen", Find<TextBox>(form, "textBox1").Text);
				ComboBox sizes = Find<ComboBox>(form, "ddFontSize");
				Assert.Equal(new[] { "Small", "Medium", "Large", "Huge" }, sizes.Items.Cast<string>());
				Assert.Equal(1, sizes.SelectedIndex);
				Assert.Equal(36, form.FontSize);
			}
		}
	}
}
