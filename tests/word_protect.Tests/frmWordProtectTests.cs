/*
 * Runs frmWordProtect against a fresh minimal .docx in each test, since xUnit builds a new
 * instance, and so a new form and file, for each test and disposes it afterwards. Press starts a
 * timer before each click; the modal dialog the click opens keeps pumping messages, so the timer
 * ticks and AnswerDialog answers the dialog. Results come from the message box text and from
 * word/settings.xml read back from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace word_protect.Tests
{
	// Drives the window as a user does: Browse answers the open dialog with a small .docx made here,
	// and each button's message is read from the message box, which is then closed.
	public class frmWordProtectTests : IDisposable
	{
		private const string Wml = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

		private const string Relationships = "http://schemas.openxmlformats.org/package/2006/relationships";

		private static readonly XNamespace W = Wml;

		private frmWordProtect form = new frmWordProtect();

		/// <summary>
		/// A new GUID name keeps each test's document apart from every other file in the temp
		/// folder.
		/// </summary>
		private string docx = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");

		/// <summary>
		/// Set only when AnswerDialog meets a message box, so it stays null for a click that shows
		/// none, such as Browse.
		/// </summary>
		private string message;

		public frmWordProtectTests()
		{
			using (ZipArchive package = ZipFile.Open(this.docx, ZipArchiveMode.Create))
			{
				Add(package, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/><Override PartName=\"/word/settings.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml\"/></Types>");
				Add(package, "_rels/.rels", "<Relationships xmlns=\"" + Relationships + "\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
				Add(package, "word/_rels/document.xml.rels", "<Relationships xmlns=\"" + Relationships + "\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings\" Target=\"settings.xml\"/></Relationships>");
				Add(package, "word/document.xml", "<w:document xmlns:w=\"" + Wml + "\"><w:body><w:p><w:r><w:t>Word Protect</w:t></w:r></w:p></w:body></w:document>");
				// The settings hold no w:writeProtection or w:documentProtection, so the document
				// opens writable and unprotected; w:zoom is one of the elements the stub places
				// new protection after.
				Add(package, "word/settings.xml", "<w:settings xmlns:w=\"" + Wml + "\"><w:zoom w:percent=\"100\"/><w:defaultTabStop w:val=\"720\"/></w:settings>");
			}
			this.form.Show();
		}

		public void Dispose()
		{
			this.form.Close();
			File.Delete(this.docx);
		}

		[Fact]
		public void Browse_puts_the_chosen_path_into_the_box()
		{
			this.Press("cmdBrowse");
			Assert.Equal(this.docx, ((TextBox)this.Field("txtFilePath")).Text);
		}

		[Fact]
		public void A_typed_path_is_the_document_that_is_opened()
		{
			((TextBox)this.Field("txtFilePath")).Text = this.docx;
			Assert.Equal("Word document Protected successfully (for Read only)!", this.Press("btnProtectWordReadonly"));
		}

		[Theory]
		[InlineData("btnProtectWordReadonly", "(for Read only)", "readOnly")]
		[InlineData("cmdCommentOnly", "(for Comments only)", "comments")]
		[InlineData("cmdTrackChanges", "(for TrackChanges only)", "trackedChanges")]
		[InlineData("cmdFormsLocking", "(for Filling in forms)", "forms")]
		public void Protect_buttons_protect_the_document(string button, string kind, string edit)
		{
			this.Press("cmdBrowse");
			Assert.Equal("Word document Protected successfully " + kind + "!", this.Press(button));
			XElement protection = this.Setting("documentProtection");
			Assert.Equal(edit, (string)protection.Attribute(W + "edit"));
			Assert.Equal("1", (string)protection.Attribute(W + "enforcement"));
			// w:hashValue is there only if Protect got a non-empty password, since the stub's Hash
			// adds no attributes for an empty one.
			Assert.NotNull(protection.Attribute(W + "hashValue"));
		}

		[Fact]
		public void Password_to_open_keeps_the_document_from_opening()
		{
			this.Press("cmdBrowse");
			Assert.Equal("Word locked for OpenFile security successfully !", this.Press("cmdPassToOpen"));
			// The text after the prefix is the stub's message for a password to open that does not
			// match stub/password.xml.
			Assert.Equal("Error occurred while executing code : The password is incorrect. Word cannot open the document.", this.Press("UnprotectWord"));
		}

		[Fact]
		public void Password_to_modify_keeps_the_document_from_being_saved()
		{
			this.Press("cmdBrowse");
			Assert.Equal("Word locked for Modify File scurity successfully !", this.Press("btnPasswordToModify"));
			Assert.NotNull(this.Setting("writeProtection").Attribute(W + "hashValue"));
			// This is the text the stub's Save throws when the password to modify did not match at
			// opening, so the comment protection is never written, as the next line checks.
			Assert.StartsWith("Error occurred while executing code : This document is read-only", this.Press("cmdCommentOnly"));
			Assert.Null(this.Setting("documentProtection"));
		}

		[Fact]
		public void Unprotect_removes_the_protection()
		{
			this.Press("cmdBrowse");
			this.Press("cmdTrackChanges");
			Assert.Equal("Word document UnProtected successfully !", this.Press("UnprotectWord"));
			Assert.Null(this.Setting("documentProtection"));
		}

		[Fact]
		public void Buttons_say_what_they_cannot_do()
		{
			Assert.StartsWith("Error occurred while executing code : ", this.Press("btnProtectWordReadonly"));
			this.Press("cmdBrowse");
			Assert.Equal("Selected word document is not protected !", this.Press("UnprotectWord"));
			this.Press("btnProtectWordReadonly");
			Assert.Equal("Word document is already protected !", this.Press("cmdPassToOpen"));
		}

		private static void Add(ZipArchive package, string name, string xml)
		{
			using (StreamWriter writer = new StreamWriter(package.CreateEntry(name).Open()))
			{
				writer.Write(xml);
			}
		}

		private object Field(string name)
		{
			// Buttons and the path box are private fields of the form, reached by reflection under
			// their names; a renamed field makes GetField return null, and the test then fails
			// with a NullReferenceException.
			return typeof(frmWordProtect).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.form);
		}

		private XElement Setting(string name)
		{
			using (ZipArchive package = ZipFile.OpenRead(this.docx))
			using (Stream stream = package.GetEntry("word/settings.xml").Open())
			{
				return XDocument.Load(stream).Root.Element(W + name);
			}
		}

		// presses the button; a timer answers the dialog that it opens inside the click, and the message is returned
		private string Press(string button)
		{
			this.message = null;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += this.AnswerDialog;
				timer.Start();
				((Button)this.Field(button)).PerformClick();
			}
			return this.message;
		}

		private void AnswerDialog(object sender, EventArgs e)
		{
			// Application.OpenForms spans the whole process, so any form but this test's own is
			// taken for the dialog; that is why the assembly turns off parallel tests.
			Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open != this.form);
			if (dialog == null)
			{
				return;
			}
			((Timer)sender).Stop();
			if (dialog.GetType().Name == "MessageBoxForm")
			{
				this.message = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
				dialog.Close();
				return;
			}
			List<Control> controls = new List<Control>();
			// The list grows while it is walked: i = -1 adds the dialog's own controls, and each
			// later index adds the children of one control already found, so the loop ends once
			// every nested control is in the list.
			for (int i = -1; i < controls.Count; i++)
			{
				controls.AddRange((i < 0 ? dialog : controls[i]).Controls.Cast<Control>());
			}
			// The file name box is the combo box still holding openFileDialog1, the name the
			// dialog was given; writing the path there and pressing Open chooses the test's
			// document.
			controls.OfType<ComboBox>().First(box => box.Text == "openFileDialog1").Text = this.docx;
			controls.OfType<Button>().First(open => open.Text == "Open").PerformClick();
		}
	}
}
