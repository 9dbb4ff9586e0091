/*
 * Applies one of several Word protections to a single document chosen by path, or removes an
 * editing restriction. The path is kept in _szFilePath, which the Browse dialog and typing in the
 * text box both set; it is the only state the click handlers share. Each handler starts its own
 * Word instance through COM interop, opens the file, checks ProtectionType, changes the
 * restriction or passwords, saves, and reports through a message box. Each finally block closes
 * the document and then quits the Word instance that click started, even when a step threw.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace word_protect
{
	public class frmWordProtect : Form
	{
		private Button btnProtectWordReadonly;

		private Button UnprotectWord;

		private Button cmdCommentOnly;

		private Button cmdTrackChanges;

		private Button cmdBrowse;

		private TextBox txtFilePath;

		private Label lblBrowse;

		private OpenFileDialog openFileDialog1;

		private Button cmdPassToOpen;

		private Button btnPasswordToModify;

		private Button cmdFormsLocking;

		/// <summary>
		/// Path handed to Documents.Open by every handler; it starts empty until Browse or the text
		/// box sets it.
		/// </summary>
		private string _szFilePath = "";

		/// <summary>
		/// Designer container, released in Dispose when it is non-null.
		/// </summary>
		private IContainer components = null;

		public frmWordProtect()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Removes an editing restriction using the literal in objNewPass, which is the same one
		/// every protect handler applies. It acts only when ProtectionType shows a restriction;
		/// otherwise it just reports that the document is not protected.
		/// </summary>
		private void UnprotectWord_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				// Type.Missing fills every optional COM parameter of Open, so Word uses its
				// defaults and only the file name is supplied.
				object missing = Type.Missing;
				object filename = this._szFilePath;
				// Unprotect succeeds only if this matches the password the restriction was set
				// with; a mismatch throws into the catch below.
				object objNewPass = "Pass";
				// A fresh Word instance per click; nothing is reused between handlers, so cleanup
				// below must quit it.
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType != Word.WdProtectionType.wdNoProtection)
				{
					wordDocument.Unprotect(ref objNewPass);
					// Save writes back to the path it was opened from, so the file is changed in
					// place.
					wordDocument.Save();
					MessageBox.Show("Word document UnProtected successfully !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Selected word document is not protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from opening, unprotecting or saving end up here; the finally block
				// still runs afterwards.
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				// Close the document first, then quit Word; the null checks cover a failure before
				// either object was created.
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					// Nulling the locals only drops this method's references.
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Restricts an unrestricted document to reading only. A document that already has any
		/// restriction is left untouched and reported as already protected.
		/// </summary>
		private void btnProtectWordReadonly_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				// readOnly (false) is passed as both the NoReset and UseIRM arguments of Protect,
				// and enforceStyleLock (true) also locks formatting.
				object readOnly = false;
				object enforceStyleLock = true;
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					wordDocument.Protect(Word.WdProtectionType.wdAllowOnlyReading, ref readOnly, ref objNewPass, ref readOnly, ref enforceStyleLock);
					wordDocument.Save();
					MessageBox.Show("Word document Protected successfully (for Read only)!", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Same flow as the read-only handler, but with the comments-only restriction.
		/// </summary>
		private void cmdCommentOnly_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				object readOnly = false;
				object enforceStyleLock = true;
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					// Users can add comments but cannot edit the text.
					wordDocument.Protect(Word.WdProtectionType.wdAllowOnlyComments, ref readOnly, ref objNewPass, ref readOnly, ref enforceStyleLock);
					wordDocument.Save();
					MessageBox.Show("Word document Protected successfully (for Comments only)!", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Same flow as the read-only handler, but with the revisions-only restriction.
		/// </summary>
		private void cmdTrackChanges_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				object readOnly = false;
				object enforceStyleLock = true;
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					// Edits remain possible but are recorded as tracked revisions.
					wordDocument.Protect(Word.WdProtectionType.wdAllowOnlyRevisions, ref readOnly, ref objNewPass, ref readOnly, ref enforceStyleLock);
					wordDocument.Save();
					MessageBox.Show("Word document Protected successfully (for TrackChanges only)!", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// The path is copied only when the dialog returns OK; cancelling keeps whatever path was
		/// set before.
		/// </summary>
		private void cmdBrowse_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				this.txtFilePath.Text = this.openFileDialog1.FileName;
				this._szFilePath = this.txtFilePath.Text;
			}
		}

		/// <summary>
		/// Keeps the field equal to the box, so a typed or pasted path is what the handlers open.
		/// </summary>
		private void txtFilePath_TextChanged(object sender, EventArgs e)
		{
			this._szFilePath = this.txtFilePath.Text;
		}

		/// <summary>
		/// Sets a password needed to open the file instead of an editing restriction. The guard
		/// still tests ProtectionType, so a document that already has an editing restriction is
		/// refused.
		/// </summary>
		private void cmdPassToOpen_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					// Password here is the open password, taken from the same literal the other
					// handlers use.
					wordDocument.Password = objNewPass.ToString();
					// Stops Word from suggesting read-only opening when the file is opened.
					wordDocument.ReadOnlyRecommended = false;
					wordDocument.Save();
					MessageBox.Show("Word locked for OpenFile security successfully !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Sets a password needed to modify the file while leaving it openable without one; the
		/// same ProtectionType guard as the other handlers applies.
		/// </summary>
		private void btnPasswordToModify_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					// The open password is cleared so that only the write password takes effect.
					wordDocument.Password = "";
					wordDocument.WritePassword = objNewPass.ToString();
					wordDocument.ReadOnlyRecommended = false;
					wordDocument.Save();
					MessageBox.Show("Word locked for Modify File scurity successfully !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Same flow as the read-only handler, but with the form-fields-only restriction.
		/// </summary>
		private void cmdFormsLocking_Click(object sender, EventArgs e)
		{
			Word._Application wordApplication = null;
			Word._Document wordDocument = null;
			try
			{
				object missing = Type.Missing;
				object filename = this._szFilePath;
				object objNewPass = "Pass";
				object readOnly = false;
				object enforceStyleLock = true;
				wordApplication = new Word.ApplicationClass();
				wordDocument = wordApplication.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (wordDocument.ProtectionType == Word.WdProtectionType.wdNoProtection)
				{
					// Only form fields can be filled in; the rest of the document cannot be
					// edited.
					wordDocument.Protect(Word.WdProtectionType.wdAllowOnlyFormFields, ref readOnly, ref objNewPass, ref readOnly, ref enforceStyleLock);
					wordDocument.Save();
					MessageBox.Show("Word document Protected successfully (for Filling in forms)!", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Word document is already protected !", "Word Protect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error occurred while executing code : " + ex.Message);
			}
			finally
			{
				if (wordDocument != null)
				{
					object missing = Type.Missing;
					wordDocument.Close(ref missing, ref missing, ref missing);
					wordDocument = null;
				}
				if (wordApplication != null)
				{
					object missing = Type.Missing;
					wordApplication.Quit(ref missing, ref missing, ref missing);
					wordApplication = null;
				}
			}
		}

		/// <summary>
		/// Releases the designer container on explicit disposal, then lets the base form release
		/// itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, sets their layout, wires each button's Click to its handler and
		/// the text box's TextChanged to the path sync, then adds them to the form between
		/// SuspendLayout and ResumeLayout so layout runs once.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnProtectWordReadonly = new Button();
			this.UnprotectWord = new Button();
			this.cmdCommentOnly = new Button();
			this.cmdTrackChanges = new Button();
			this.cmdBrowse = new Button();
			this.txtFilePath = new TextBox();
			this.lblBrowse = new Label();
			this.openFileDialog1 = new OpenFileDialog();
			this.cmdPassToOpen = new Button();
			this.btnPasswordToModify = new Button();
			this.cmdFormsLocking = new Button();
			base.SuspendLayout();
			this.btnProtectWordReadonly.Location = new System.Drawing.Point(15, 84);
			this.btnProtectWordReadonly.Name = "btnProtectWordReadonly";
			this.btnProtectWordReadonly.Size = new System.Drawing.Size(224, 23);
			this.btnProtectWordReadonly.TabIndex = 0;
			this.btnProtectWordReadonly.Text = "Protect Word Document (Readonly)";
			this.btnProtectWordReadonly.UseVisualStyleBackColor = true;
			this.btnProtectWordReadonly.Click += new EventHandler(this.btnProtectWordReadonly_Click);
			this.UnprotectWord.Location = new System.Drawing.Point(254, 167);
			this.UnprotectWord.Name = "UnprotectWord";
			this.UnprotectWord.Size = new System.Drawing.Size(158, 23);
			this.UnprotectWord.TabIndex = 1;
			this.UnprotectWord.Text = "UnProtect Word Document";
			this.UnprotectWord.UseVisualStyleBackColor = true;
			this.UnprotectWord.Click += new EventHandler(this.UnprotectWord_Click);
			this.cmdCommentOnly.Location = new System.Drawing.Point(15, 124);
			this.cmdCommentOnly.Name = "cmdCommentOnly";
			this.cmdCommentOnly.Size = new System.Drawing.Size(224, 23);
			this.cmdCommentOnly.TabIndex = 2;
			this.cmdCommentOnly.Text = "Protect Word Document (CommentOnly)";
			this.cmdCommentOnly.UseVisualStyleBackColor = true;
			this.cmdCommentOnly.Click += new EventHandler(this.cmdCommentOnly_Click);
			this.cmdTrackChanges.Location = new System.Drawing.Point(15, 167);
			this.cmdTrackChanges.Name = "cmdTrackChanges";
			this.cmdTrackChanges.Size = new System.Drawing.Size(224, 23);
			this.cmdTrackChanges.TabIndex = 3;
			this.cmdTrackChanges.Text = "Protect Word Document (Track Revisions)";
			this.cmdTrackChanges.UseVisualStyleBackColor = true;
			this.cmdTrackChanges.Click += new EventHandler(this.cmdTrackChanges_Click);
			this.cmdBrowse.Location = new System.Drawing.Point(524, 26);
			this.cmdBrowse.Name = "cmdBrowse";
			this.cmdBrowse.Size = new System.Drawing.Size(75, 23);
			this.cmdBrowse.TabIndex = 4;
			this.cmdBrowse.Text = "Browse";
			this.cmdBrowse.UseVisualStyleBackColor = true;
			this.cmdBrowse.Click += new EventHandler(this.cmdBrowse_Click);
			this.txtFilePath.ForeColor = System.Drawing.Color.Blue;
			this.txtFilePath.Location = new System.Drawing.Point(12, 29);
			this.txtFilePath.Name = "txtFilePath";
			this.txtFilePath.Size = new System.Drawing.Size(506, 20);
			this.txtFilePath.TabIndex = 5;
			this.txtFilePath.TextChanged += new EventHandler(this.txtFilePath_TextChanged);
			this.lblBrowse.AutoSize = true;
			this.lblBrowse.Location = new System.Drawing.Point(12, 9);
			this.lblBrowse.Name = "lblBrowse";
			this.lblBrowse.Size = new System.Drawing.Size(123, 13);
			this.lblBrowse.TabIndex = 6;
			this.lblBrowse.Text = "Browse Word Document";
			this.openFileDialog1.FileName = "openFileDialog1";
			this.cmdPassToOpen.Location = new System.Drawing.Point(254, 82);
			this.cmdPassToOpen.Name = "cmdPassToOpen";
			this.cmdPassToOpen.Size = new System.Drawing.Size(224, 23);
			this.cmdPassToOpen.TabIndex = 7;
			this.cmdPassToOpen.Text = "Lock Word (Password to Open)";
			this.cmdPassToOpen.UseVisualStyleBackColor = true;
			this.cmdPassToOpen.Click += new EventHandler(this.cmdPassToOpen_Click);
			this.btnPasswordToModify.Location = new System.Drawing.Point(254, 124);
			this.btnPasswordToModify.Name = "btnPasswordToModify";
			this.btnPasswordToModify.Size = new System.Drawing.Size(224, 23);
			this.btnPasswordToModify.TabIndex = 8;
			this.btnPasswordToModify.Text = "Lock Word (Password to Modify)";
			this.btnPasswordToModify.UseVisualStyleBackColor = true;
			this.btnPasswordToModify.Click += new EventHandler(this.btnPasswordToModify_Click);
			this.cmdFormsLocking.Location = new System.Drawing.Point(15, 205);
			this.cmdFormsLocking.Name = "cmdFormsLocking";
			this.cmdFormsLocking.Size = new System.Drawing.Size(224, 23);
			this.cmdFormsLocking.TabIndex = 9;
			this.cmdFormsLocking.Text = "Protect Word Document (Filling in forms)";
			this.cmdFormsLocking.UseVisualStyleBackColor = true;
			this.cmdFormsLocking.Click += new EventHandler(this.cmdFormsLocking_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(623, 249);
			base.Controls.Add(this.cmdFormsLocking);
			base.Controls.Add(this.btnPasswordToModify);
			base.Controls.Add(this.cmdPassToOpen);
			base.Controls.Add(this.lblBrowse);
			base.Controls.Add(this.txtFilePath);
			base.Controls.Add(this.cmdBrowse);
			base.Controls.Add(this.cmdTrackChanges);
			base.Controls.Add(this.cmdCommentOnly);
			base.Controls.Add(this.UnprotectWord);
			base.Controls.Add(this.btnProtectWordReadonly);
			base.Name = "frmWordProtect";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Protect Word Document";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
