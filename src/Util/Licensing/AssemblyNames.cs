/*
 * Supplies the assembly title and description as constants, which the assembly attributes below
 * read. The class is hidden from designers and code completion.
 */
using System.ComponentModel;
using System.Reflection;

[assembly: AssemblyTitle(C1.Util.Licensing.AssemblyNames.Title)]
[assembly: AssemblyDescription(C1.Util.Licensing.AssemblyNames.Desc)]

namespace C1.Util.Licensing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	static class AssemblyNames
	{
		public const string Title = "C1.Win.C1Schedule.Extended";

		public const string Desc = "AgendaView and TableView extensions for Schedule.NET";
	}
}
