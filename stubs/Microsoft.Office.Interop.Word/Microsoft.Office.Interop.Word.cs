// Stand-in for Microsoft Word and its interop assembly, Microsoft.Office.Interop.Word: no registry serves the
// assembly and Word cannot run here. It holds only the members that src/frmWordProtect.cs calls, and does Word's
// part itself on a .docx: the protection and the password to modify are read from and written to
// word/settings.xml, each password as a salted SHA-512 hash as ISO/IEC 29500 sets it out.
// It does not encrypt: where Word encrypts a file for its password to open, this records the password's salted
// hash in an entry of its own, stub/password.xml, and Open refuses the file unless PasswordDocument matches it;
// the document itself stays readable to any zip tool.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
	/// <summary>
	/// Document loads word/settings.xml, and stub/password.xml where present, into memory when
	/// Documents.Open builds it. Protect, Unprotect and the password setters change only that copy,
	/// and Save writes both back into the zip, so nothing reaches the file before Save.
	/// </summary>
	public enum WdProtectionType
	{
		wdNoProtection = -1,
		wdAllowOnlyRevisions = 0,
		wdAllowOnlyComments = 1,
		wdAllowOnlyFormFields = 2,
		wdAllowOnlyReading = 3
	}

	public interface _Application
	{
		Documents Documents
		{
			get;
		}

		void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
	}

	public class ApplicationClass : _Application
	{
		private Documents documents = new Documents();

		public Documents Documents
		{
			get
			{
				return this.documents;
			}
		}

		/// <summary>
		/// Quit does nothing here, while Word's Quit closes the application, saving or not as
		/// SaveChanges asks.
		/// </summary>
		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
		{
		}
	}

	public class Documents
	{
		/// <summary>
		/// Only FileName and the two document passwords are used; ReadOnly, Visible and every other
		/// argument are ignored, while Word opens the file read-only when ReadOnly is true.
		/// </summary>
		public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
		{
			return new Document((string)FileName, PasswordDocument as string, WritePasswordDocument as string);
		}
	}

	public interface _Document
	{
		WdProtectionType ProtectionType
		{
			get;
		}

		string Password
		{
			set;
		}

		string WritePassword
		{
			set;
		}

		bool ReadOnlyRecommended
		{
			set;
		}

		void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock);

		void Unprotect(ref object Password);

		void Save();

		void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
	}

	public class Document : _Document
	{
		private const string SettingsPart = "word/settings.xml";

		private const string PasswordPart = "stub/password.xml";

		private const int SpinCount = 100000;

		private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

		// w:edit of w:documentProtection for WdProtectionType 0 to 3
		private static readonly string[] Edits = { "trackedChanges", "comments", "forms", "readOnly" };

		// the children of w:settings that stand before w:documentProtection, in the schema's order
		private static readonly string[] BeforeDocumentProtection = ("writeProtection view zoom removePersonalInformation removeDateAndTime doNotDisplayPageBoundaries displayBackgroundShape printPostScriptOverText printFractionalCharacterWidth printFormsData embedTrueTypeFonts embedSystemFonts saveSubsetFonts saveFormsData mirrorMargins alignBordersAndEdges bordersDoNotSurroundHeader bordersDoNotSurroundFooter gutterAtTop hideSpellingErrors hideGrammaticalErrors activeWritingStyle proofState formsDesign attachedTemplate linkStyles stylePaneFormatFilter stylePaneSortMethod documentType mailMerge revisionView trackRevisions doNotTrackMoves doNotTrackFormatting").Split(' ');

		private string fileName;

		private XDocument settings;

		private XElement password;

		private bool readOnly;

		internal Document(string fileName, string passwordDocument, string writePasswordDocument)
		{
			if (!File.Exists(fileName))
			{
				throw new COMException("This file could not be found. (" + fileName + ")");
			}
			using (ZipArchive package = ZipFile.OpenRead(fileName))
			{
				ZipArchiveEntry entry = package.GetEntry(Document.SettingsPart);
				if (entry == null)
				{
					throw new COMException("Word cannot open " + fileName + ": it is no Word document.");
				}
				using (Stream stream = entry.Open())
				{
					this.settings = XDocument.Load(stream);
				}
				entry = package.GetEntry(Document.PasswordPart);
				if (entry != null)
				{
					using (Stream stream = entry.Open())
					{
						this.password = XElement.Load(stream);
					}
					if (!Document.IsPassword(this.password, passwordDocument))
					{
						throw new COMException("The password is incorrect. Word cannot open the document.");
					}
				}
			}
			this.fileName = fileName;
			XElement writeProtection = this.Setting("writeProtection");
			this.readOnly = writeProtection != null && !Document.IsPassword(writeProtection, writePasswordDocument);
		}

		public WdProtectionType ProtectionType
		{
			get
			{
				XElement protection = this.Setting("documentProtection");
				if (protection == null || !new[] { "1", "true", "on" }.Contains((string)protection.Attribute(Document.W + "enforcement")))
				{
					return WdProtectionType.wdNoProtection;
				}
				return (WdProtectionType)Array.IndexOf(Document.Edits, (string)protection.Attribute(Document.W + "edit"));
			}
		}

		public string Password
		{
			set
			{
				this.password = value == "" ? null : new XElement(Document.W + "password", new XAttribute(XNamespace.Xmlns + "w", Document.W), Document.Hash(value));
			}
		}

		public string WritePassword
		{
			set
			{
				XElement writeProtection = this.WriteProtection();
				writeProtection.ReplaceAttributes(writeProtection.Attribute(Document.W + "recommended"), Document.Hash(value));
			}
		}

		public bool ReadOnlyRecommended
		{
			set
			{
				this.WriteProtection().SetAttributeValue(Document.W + "recommended", value ? "1" : null);
			}
		}

		public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
		{
			this.Setting("documentProtection")?.Remove();
			XElement protection = new XElement(Document.W + "documentProtection", new XAttribute(Document.W + "edit", Document.Edits[(int)Type]), new XAttribute(Document.W + "enforcement", "1"), Document.Hash((string)Password));
			XElement before = this.settings.Root.Elements().LastOrDefault(element => element.Name.Namespace == Document.W && Document.BeforeDocumentProtection.Contains(element.Name.LocalName));
			if (before == null)
			{
				this.settings.Root.AddFirst(protection);
			}
			else
			{
				before.AddAfterSelf(protection);
			}
		}

		public void Unprotect(ref object Password)
		{
			XElement protection = this.Setting("documentProtection");
			if (!Document.IsPassword(protection, Password as string))
			{
				throw new COMException("The password is incorrect.");
			}
			protection.Remove();
		}

		public void Save()
		{
			if (this.readOnly)
			{
				throw new COMException("This document is read-only: Word cannot save it under its name.");
			}
			this.settings.Root.Elements(Document.W + "writeProtection").Where(element => !element.HasAttributes).Remove();
			using (ZipArchive package = ZipFile.Open(this.fileName, ZipArchiveMode.Update))
			{
				Document.Write(package, Document.SettingsPart, this.settings.Root);
				Document.Write(package, Document.PasswordPart, this.password);
			}
		}

		/// <summary>
		/// Close neither saves nor discards anything here, whatever SaveChanges says, while Word
		/// saves or drops changes as SaveChanges asks before it closes the document; only an
		/// earlier Save reaches the file.
		/// </summary>
		public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
		{
		}

		private XElement Setting(string name)
		{
			return this.settings.Root.Element(Document.W + name);
		}

		private XElement WriteProtection()
		{
			XElement writeProtection = this.Setting("writeProtection");
			if (writeProtection == null)
			{
				writeProtection = new XElement(Document.W + "writeProtection");
				this.settings.Root.AddFirst(writeProtection);
			}
			return writeProtection;
		}

		private static void Write(ZipArchive package, string name, XElement root)
		{
			package.GetEntry(name)?.Delete();
			if (root != null)
			{
				using (Stream stream = package.CreateEntry(name).Open())
				{
					root.Save(stream);
				}
			}
		}

		// w:algorithmName, w:hashValue, w:saltValue and w:spinCount for a new salt; none for no password
		private static object[] Hash(string password)
		{
			if (password == "")
			{
				return null;
			}
			byte[] salt = new byte[16];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}
			return new object[] { new XAttribute(Document.W + "algorithmName", "SHA-512"), new XAttribute(Document.W + "hashValue", Convert.ToBase64String(Document.HashPassword(password, salt, Document.SpinCount))), new XAttribute(Document.W + "saltValue", Convert.ToBase64String(salt)), new XAttribute(Document.W + "spinCount", Document.SpinCount) };
		}

		// true where the element's hash was made from this password, or where it holds none;
		// Word's older w:hash cannot be checked here, so it matches no password
		private static bool IsPassword(XElement element, string password)
		{
			XAttribute hashValue = element.Attribute(Document.W + "hashValue");
			if (hashValue == null)
			{
				return element.Attribute(Document.W + "hash") == null;
			}
			return password != null && hashValue.Value == Convert.ToBase64String(Document.HashPassword(password, Convert.FromBase64String((string)element.Attribute(Document.W + "saltValue")), (int)element.Attribute(Document.W + "spinCount")));
		}

		// ISO/IEC 29500: H0 = H(salt + password in UTF-16LE), then H(Hn + n as 4 bytes little-endian) spinCount times
		private static byte[] HashPassword(string password, byte[] salt, int spinCount)
		{
			using (SHA512 sha512 = SHA512.Create())
			{
				byte[] hash = sha512.ComputeHash(salt.Concat(Encoding.Unicode.GetBytes(password)).ToArray());
				for (int iterator = 0; iterator < spinCount; iterator++)
				{
					hash = sha512.ComputeHash(hash.Concat(BitConverter.GetBytes(iterator)).ToArray());
				}
				return hash;
			}
		}
	}
}
