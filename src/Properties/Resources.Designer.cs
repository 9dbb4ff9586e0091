using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Protect_word.Properties
{
	[CompilerGenerated]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Protect_word.Properties.Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("Protect_word.Properties.Resources", typeof(Protect_word.Properties.Resources).Assembly);
					Protect_word.Properties.Resources.resourceMan = resourceManager;
				}
				return Protect_word.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Protect_word.Properties.Resources.resourceCulture;
			}
			set
			{
				Protect_word.Properties.Resources.resourceCulture = value;
			}
		}

		internal Resources()
		{
		}
	}
}
