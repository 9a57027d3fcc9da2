/*
 * Builds a trigger library whose constructor registers FileTrigger from its attribute.
 */
namespace AutoMate.Triggers.Example
{
	public class ExampleLibrary : TriggerLibrary
	{
		public ExampleLibrary()
		{
			LoadTriggerDefinition(typeof(FileTrigger));
		}
	}
}
