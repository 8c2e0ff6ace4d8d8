/*
 * Defines a custom page type that adds nothing to WyCustomPage beyond its own constructor.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using lordaNor.Forms.Editor.Editors;

namespace lordaNor.Elements.OutputElements.Printing
{
	internal class WyGraphPage : WyCustomPage
	{
		public WyGraphPage( WyProgram program) : base( program )
		{
		}
	}
}
