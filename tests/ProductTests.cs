/*
 * Checks the enum helpers, the library's version, suite and help file, and the missing-parameter
 * exception. EmptyLibrary exposes the protected registration call and the help path, so tests can
 * load triggers one at a time.
 */
using System;
using System.Collections;
using System.IO;
using AutoMate.Triggers;
using AutoMate.Utilities.v11;
using Xunit;

// InfoManager.IsBPA is shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoMate.Triggers.Tests
{
	/// <summary>
	/// A host's library that loads nothing by itself.
	/// </summary>
	internal class EmptyLibrary : TriggerLibrary
	{
		public string Help { get { return HelpFilePath; } }

		public Trigger Load(Type type)
		{
			return LoadTriggerDefinition(type);
		}
	}

	public class ProductTests
	{

		[Fact]
		public void EnumHelpersReadTheMarkupAttributeAndResources()
		{
			// Parameters are lower case and parsing ignores case. An unknown parameter or an
			// out-of-range ordinal gives the first member.
			Assert.Equal("hours", TimeUnit.Hours.GetParameter());
			Assert.Equal(TimeUnit.Minutes, EnumExtension.GetFromParameter<TimeUnit>("MINUTES"));
			Assert.Equal(TimeUnit.Milliseconds, EnumExtension.GetFromParameter<TimeUnit>("weeks"));
			Assert.Equal("Seconds", TimeUnit.Seconds.GetLabel());
			Assert.True(TimeUnit.Milliseconds.IsFirst());
			Assert.False(TimeUnit.Seconds.IsFirst());
			Assert.Equal(TimeUnit.Milliseconds, EnumExtension.GetDefault<TimeUnit>());
			Assert.Equal(TimeUnit.Hours, EnumExtension.GetFromOrdinal<TimeUnit>(2));
			Assert.Equal(TimeUnit.Milliseconds, EnumExtension.GetFromOrdinal<TimeUnit>(9));

			IDictionary labels = EnumExtension.ExtractAsDictionary(typeof(TimeUnit), TimeUnit.Days, TimeUnit.Seconds);
			// Passing two members yields a dictionary of just those two, each keyed by member with
			// its label.
			Assert.Equal(2, labels.Count);
			Assert.Equal("Days", labels[TimeUnit.Days]);
			Assert.Equal("Delayed", EnumExtension.ExtractAsDictionary(typeof(ConditionEvaluation))[ConditionEvaluation.Delayed]);

			int seen = 0;
			// The walk stops when the callback returns false. The first call makes seen 1 and
			// returns true; the second makes it 2 and returns false, so seen ends at 2.
			EnumExtension.EnumEnums(typeof(TimeUnit), (value, field) => ++seen < 2);
			Assert.Equal(2, seen);
			Assert.Equal(TimeUnit.Hours, EnumExtension.FindEnum(typeof(TimeUnit), (value, field) => field.Name == "Hours"));
			Assert.Null(EnumExtension.FindEnum(typeof(TimeUnit), (value, field) => false));
		}

		[Fact]
		public void LibraryKnowsVersionSuiteAndHelpFile()
		{
			EmptyLibrary library = new EmptyLibrary();
			Assert.Equal(11, library.MajorVersion);
			Assert.Equal(HostSuite.AutoMate, library.Suite);
			Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(TriggerLibrary).Assembly.Location), "am.chm"), library.Help);

			// The suite is fixed when a library is built, so a new one is created after the flag
			// changes. The finally block restores the flag for the other tests.
			InfoManager.IsBPA = true;
			try
			{
				library = new EmptyLibrary();
				Assert.Equal(HostSuite.BPA, library.Suite);
				Assert.Equal("bpa.chm", Path.GetFileName(library.Help));
			}
			finally
			{
				InfoManager.IsBPA = false;
			}
		}

		[Fact]
		public void MissingRequiredParameterHasCodeAndMessage()
		{
			MissingRequiredParameterException e = new MissingRequiredParameterException("PATH");
			// The message names the parameter in quotes; without a parameter, a generic message is
			// used.
			Assert.Equal(5000, e.Code);
			Assert.Equal("The required parameter 'PATH' is missing.", e.Message);
			Assert.Equal("A required parameter is missing.", new MissingRequiredParameterException().Message);
		}
	}
}
