/*
 * Describes the file trigger to the library: the attribute names its markup tag, construct, binder
 * and licence id, and the overrides give its text. It supplies no icons or vector brush.
 */
using System.Drawing;
using System.Text;

namespace AutoMate.Triggers.Example
{
	/// <summary>
	/// Fires when a file changes under Path. The host draws no icons here.
	/// </summary>
	[Trigger("file", Construct = typeof(FileConstruct), Binder = typeof(FileBinder), LicenseId = "FILE-TRIGGER")]
	public class FileTrigger : Trigger
	{
		public override string VectorDrawingBrush { get { return null; } }
		public override string Label { get { return "File"; } }
		public override string Title { get { return "File trigger"; } }
		public override string Description { get { return "Fires when a file changes."; } }
		public override Icon TriggerIcon16 { get { return null; } }
		public override Icon TriggerIcon24 { get { return null; } }
		public override Icon TriggerIcon32 { get { return null; } }
		public override Icon TriggerIcon48 { get { return null; } }
		public override Icon TriggerIcon64 { get { return null; } }

		protected override void Describe(IBinder binder, StringBuilder sb)
		{
			// Gives only the leading phrase of the details; the library tests show the common
			// flags appended after it.
			sb.AppendFormat("Watch \"{0}\"", ((FileBinder)binder).Path);
		}
	}
}
