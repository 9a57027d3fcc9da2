/*
 * Runs a console check of the example library: it lists the loaded triggers and licence states and
 * parses the single markup argument into a binder. It then prints the binder's details and
 * re-saved markup, whether a copy made through a construct equals it, and a default binder's
 * markup.
 */
using System;

namespace AutoMate.Triggers.Example
{
	public static class Program
	{
		/// <summary>
		/// Loads the trigger settings given as markup and shows what the library makes of them.
		/// </summary>
		public static int Main(string[] args)
		{
			// Exit code 2 means wrong usage; 1 means the markup could not be turned into a binder.
			if (args.Length != 1)
			{
				Console.WriteLine("usage: example '<FILE PATH=\"/tmp/in\" />'");
				return 2;
			}

			ExampleLibrary library = new ExampleLibrary();
			Console.WriteLine("Suite: " + library.Suite);
			foreach (Trigger loaded in library.LoadedTriggers)
				Console.WriteLine("Loaded: " + library.GetTag(loaded) + " (" + loaded.Title + ")");
			foreach (string licenseId in library.TriggerLicenseIds)
				Console.WriteLine("Licence " + licenseId + " active: " + library.IsTriggerActive(licenseId));

			IBinder binder;
			try
			{
				binder = library.CreateAndInitializeBinder(args[0]);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			// A well-formed tag with no registered trigger gives null rather than throwing.
			if (binder == null)
			{
				Console.WriteLine("No trigger is registered for this markup.");
				return 1;
			}

			Trigger trigger = library.GetTriggerFromBinderType(binder.GetType());
			Console.WriteLine("Details: " + trigger.GetDetails(binder));
			Console.WriteLine("Saved: " + library.CreateAndInitializeTagline(binder).GetMarkup());
			IBinder stored = library.CreateAndInitializeBinder(library.CreateAndInitializeConstruct(binder));
			Console.WriteLine("Equal through a construct: " + library.BindersEqual(binder, stored));
			Console.WriteLine("Default: " + library.CreateAndInitializeTagline(library.CreateBinder(trigger)).GetMarkup());
			return 0;
		}
	}
}
