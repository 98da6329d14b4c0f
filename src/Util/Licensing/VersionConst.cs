/*
 * Sets the assembly and file version and hides the assembly from COM. It also repeats the version
 * as internal string constants, with the major number alone in VerAsmName.
 */
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("4.0.20183.338")]
[assembly: AssemblyFileVersion("4.0.20183.338")]
#pragma warning disable CS0436
[assembly: ComVisible(false)]
namespace C1.Util.Licensing
{
	static internal class VersionConst
	{
		const string _build = ".20183.338";
		const string _majorMinor = "4.0";

		internal const string VerString = "4.0.20183.338";
		internal const string VersionStr = VerString;
		internal const string VerAsmName = "4";

	}
}
