/*
 * Checks TriggerLibrary through ExampleLibrary and EmptyLibrary: registration from the Trigger
 * attribute, and lookups by tag, binder type and licence id. It also covers moving settings
 * between markup, binders and constructs, binder equality, the details text and active licence
 * ids. The test triggers reuse FileTrigger's overrides and differ only in their attribute.
 */
using System;
using System.Linq;
using System.Reflection;
using AutoMate.Constructs.v11;
using AutoMate.Triggers.Example;
using Xunit;

namespace AutoMate.Triggers.Tests
{
	/// <summary>
	/// Declares no construct or binder, so the library registers it with construct id 0 and creates
	/// neither for it.
	/// </summary>
	[Trigger("bare", LicenseId = "BARE")]
	public class BareTrigger : FileTrigger
	{
	}

	[Trigger("schedule", LicenseId = "SCHEDULE")]
	public class ScheduleTrigger : FileTrigger
	{
	}

	/// <summary>
	/// Limited to a suite other than the default, so a library built while InfoManager.IsBPA is
	/// false refuses to load it.
	/// </summary>
	[Trigger("bpa", SupportedSuites = HostSuite.BPA, LicenseId = "BPA")]
	public class BpaTrigger : FileTrigger
	{
	}

	/// <summary>
	/// Carries no attribute of its own, and the tests expect it to have no tag and to be refused.
	/// </summary>
	public class UnnamedTrigger : FileTrigger
	{
	}

	/// <summary>
	/// Any call through a proxy made from this class throws, which drives GetDetails into its
	/// fallback message.
	/// </summary>
	public class ThrowingBinder : DispatchProxy
	{
		protected override object Invoke(MethodInfo targetMethod, object[] args)
		{
			throw new InvalidOperationException();
		}
	}

	public class LibraryTests
	{
		/// <summary>
		/// The mixed-case names and lower-case unit parameter check that parsing ignores case.
		/// </summary>
		private const string Sample = "<File Path=\"/in\" MultiFire=\"YES\" MultiFireValue=\"3\" ConditionTimeoutUnits=\"hours\" />";

		private readonly ExampleLibrary library = new ExampleLibrary();

		private Trigger File
		{
			// A lower-case licence id still finds the trigger registered as FILE-TRIGGER.
			get { return library.GetTriggerFromLicenseId("file-trigger"); }
		}

		[Fact]
		public void LibraryRegistersItsTriggers()
		{
			Trigger trigger = library.LoadedTriggers.Single();
			Assert.IsType<FileTrigger>(trigger);
			Assert.Same(library, trigger.Library);
			// A new instance, not the registered one, still maps to the tag, so the lookup goes by
			// type.
			Assert.Equal("file", library.GetTag(new FileTrigger()));
			Assert.Same(trigger, library.GetTriggerFromBinderType(typeof(FileBinder)));
			Assert.Same(trigger, library.GetTriggerFromLicenseId("FILE-TRIGGER"));
			Assert.Equal(new object[] { "FILE-TRIGGER" }, library.TriggerLicenseIds.ToArray());
		}

		[Fact]
		public void RegistrationSkipsOtherSuitesAndMissingIdsAndKeepsTheFirstOfAnId()
		{
			EmptyLibrary empty = new EmptyLibrary();
			// A type that is not a trigger, one without an attribute and one for another suite all
			// load as null.
			Assert.Null(empty.Load(typeof(string)));
			Assert.Null(empty.Load(typeof(UnnamedTrigger)));
			Assert.Null(empty.Load(typeof(BpaTrigger)));
			Trigger file = empty.Load(typeof(FileTrigger));
			// Loading the same type again returns the instance from the first load.
			Assert.Same(file, empty.Load(typeof(FileTrigger)));
			Assert.Null(empty.GetTag(new BpaTrigger()));
			Assert.Null(empty.GetTriggerFromLicenseId("BPA"));
			Assert.Null(empty.GetTriggerFromBinderType(typeof(string)));
		}

		[Fact]
		public void TriggerWithoutConstructRegistersAndLoadedTriggersFollowTheOrderList()
		{
			EmptyLibrary empty = new EmptyLibrary();
			Trigger file = empty.Load(typeof(FileTrigger));
			Trigger schedule = empty.Load(typeof(ScheduleTrigger));
			Trigger bare = empty.Load(typeof(BareTrigger));
			// The expected order is not the load order, which was file, schedule, bare.
			Assert.Equal(new[] { bare, schedule, file }, empty.LoadedTriggers);
			Assert.Equal(0, bare.SupportedConstructId);
			Assert.Null(empty.CreateConstruct(bare));
			Assert.Null(empty.CreateBinder(bare));
		}

		[Fact]
		public void TriggerKnowsItsIdsFromTheAttribute()
		{
			Assert.Equal("file", File.SupportedAmlId);
			Assert.Equal((int)TriggerType.File, File.SupportedConstructId);
			Assert.Null(new UnnamedTrigger().SupportedAmlId);
		}

		[Fact]
		public void BinderLoadsFromMarkupText()
		{
			FileBinder binder = (FileBinder)library.CreateAndInitializeBinder(Sample);
			Assert.Equal("/in", binder.Path);
			Assert.Equal(3, binder.MultiFireValue);
			Assert.Equal(TimeUnit.Hours, binder.ConditionTimeoutUnits);
			// The binder takes the library's suite, which is the default one while
			// InfoManager.IsBPA is false.
			Assert.Equal(HostSuite.AutoMate, binder.Suite);
			Assert.Same(File, library.GetTriggerFromBinderType(binder.GetType()));
		}

		[Fact]
		public void UnknownIdGivesNullAndRefusedMarkupThrows()
		{
			Assert.Null(library.CreateAndInitializeBinder("<MAIL />"));
			// BareTrigger was never loaded into this library, so it has no tag and no tagline.
			Assert.Null(library.CreateTagline(new BareTrigger()));
			Assert.Null(library.CreateAndInitializeBinder(TriggerMarkup.CreateFromTriggerId("mail")));
			// Malformed text throws the XML parser's exception instead of returning null.
			Assert.Throws<System.Xml.XmlException>(() => library.CreateAndInitializeBinder("not markup"));
			Assert.Throws<MissingRequiredParameterException>(() => library.CreateAndInitializeBinder("<FILE MULTIFIRE=\"YES\" />"));
		}

		[Fact]
		public void DefaultBinderCarriesTheDefaults()
		{
			FileBinder binder = (FileBinder)library.CreateBinder(File);
			Assert.True(binder.IsEnabled);
			Assert.Equal(string.Empty, binder.Path);
			Assert.Equal(TimeUnit.Seconds, binder.ConditionTimeoutUnits);
			// Every default value is left out of the saved markup.
			Assert.Equal("<FILE />", library.CreateAndInitializeTagline(binder).GetMarkup());
		}

		[Fact]
		public void SettingsSaveAsMarkupAndLoadBackEqual()
		{
			IBinder binder = library.CreateAndInitializeBinder(Sample);
			string markup = library.CreateAndInitializeTagline(binder).GetMarkup();
			// Names come out upper case and values as given, and the unset defaults are omitted.
			Assert.Equal("<FILE PATH=\"/in\" MULTIFIRE=\"YES\" MULTIFIREVALUE=\"3\" CONDITIONTIMEOUTUNITS=\"hours\" />", markup);
			Assert.True(library.BindersEqual(binder, library.CreateAndInitializeBinder(markup)));
			// Passing false yields only the tag, without the binder's settings.
			Assert.Equal("<FILE />", library.CreateTagline(binder, false).GetMarkup());
			Assert.Equal("<FILE />", library.CreateTagline(File).GetMarkup());
			Assert.Same(File, library.CreateTagline(File).Trigger);
		}

		[Fact]
		public void SettingsGoThroughAConstructAndBack()
		{
			IBinder binder = library.CreateAndInitializeBinder(Sample);
			FileConstruct construct = (FileConstruct)library.CreateAndInitializeConstruct(binder);
			Assert.Equal("/in", construct.Path);
			Assert.True(library.BindersEqual(binder, library.CreateAndInitializeBinder(construct)));
			// Likewise, false leaves the construct's properties unset, so Path is null.
			Assert.Null(((FileConstruct)library.CreateConstruct(binder, false)).Path);
			Assert.IsType<FileConstruct>(library.CreateConstruct(File));
		}

		[Fact]
		public void BindersEqualComparesSettings()
		{
			FileBinder binder = (FileBinder)library.CreateAndInitializeBinder(Sample);
			// Clone copies through a FileConstruct, so the two binders compare equal until a
			// setting changes.
			FileBinder other = (FileBinder)binder.Clone();
			Assert.True(library.BindersEqual(binder, other));
			other.Path = "/out";
			Assert.False(library.BindersEqual(binder, other));
			// Two nulls count as equal; a null against a binder does not.
			Assert.True(library.BindersEqual(null, null));
			Assert.False(library.BindersEqual(binder, null));
			Assert.False(library.BindersEqual(null, binder));
		}

		[Fact]
		public void DetailsDescribeTheSettingsAndCommonFlags()
		{
			FileBinder binder = (FileBinder)library.CreateAndInitializeBinder(Sample);
			// Multi-firing with a count of 3 adds the count phrase. Turning it off and setting the
			// other two flags gives their phrases, in that order, instead.
			Assert.Equal("Watch \"/in\", trigger after the condition is met 3 times", File.GetDetails(binder));
			binder.IsMultiFiringEnabled = false;
			binder.IgnoreExistingCondition = true;
			binder.IsEnabled = false;
			Assert.Equal("Watch \"/in\", don't trigger on startup if the condition is already met, disabled", File.GetDetails(binder));
			Assert.Equal("", File.GetDetails(null));
			Assert.Equal("Cannot get the description of this trigger.", File.GetDetails(DispatchProxy.Create<IBinder, ThrowingBinder>()));
		}

		[Fact]
		public void OnlyTheGivenLicenceIdsAreActive()
		{
			Assert.False(library.IsTriggerActive("FILE-TRIGGER"));
			// The list is split on line breaks. MAIL is active though no trigger uses it, and BARE
			// is not, since it is absent from the list.
			library.SetActiveTriggerLicenseIds("file-trigger" + Environment.NewLine + Environment.NewLine + "FILE-TRIGGER" + Environment.NewLine + "MAIL");
			Assert.True(library.IsTriggerActive("FILE-TRIGGER"));
			Assert.True(library.IsTriggerActive("MAIL"));
			Assert.False(library.IsTriggerActive("BARE"));
			// Null clears every active id.
			library.SetActiveTriggerLicenseIds(null);
			Assert.False(library.IsTriggerActive("FILE-TRIGGER"));
		}
	}
}
