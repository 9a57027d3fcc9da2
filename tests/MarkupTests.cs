/*
 * Checks TriggerMarkup both as IAmlReader and as IAmlWriter: how tags and names are cased, how
 * each value kind is written and parsed, and what missing or malformed values give. It also covers
 * how the default-taking setters drop values equal to their defaults, so that the default-taking
 * getters return them. Two empty context classes let the boolean test tell a runtime read from a
 * design-time one.
 */
using System;
using System.Globalization;
using AutoMate.Triggers.Example;
using Xunit;

namespace AutoMate.Triggers.Tests
{
	public class MarkupTests
	{
		/// <summary>
		/// Its marker interface makes a malformed boolean throw.
		/// </summary>
		private class RuntimeContext : ITriggerRuntimeContext
		{
		}

		/// <summary>
		/// A plain context, under which a malformed boolean falls back to false.
		/// </summary>
		private class DesignContext : ITriggerContext
		{
		}

		[Fact]
		public void LibraryMarkupReadsAndWritesThroughTheInterfaces()
		{
			ExampleLibrary library = new ExampleLibrary();
			// The tagline of a new trigger instance starts without parameters, so the writes below
			// are all that is saved.
			TriggerMarkup markup = library.CreateTagline(new FileTrigger());
			IAmlWriter writer = markup;
			writer.SetString("path", "/in", false);
			writer.SetBoolean("multifire", true);
			writer.SetInteger("count", -3);
			writer.SetLong("size", 5000000000L);
			writer.SetUInteger("mask", 4000000000u);
			writer.SetEnum("units", TimeUnit.Hours);
			writer.SetStringArray("names", new[] { "a", "b" }, '|', false);

			IAmlReader reader = markup;
			Assert.Equal("/in", reader.GetString("path"));
			Assert.True(reader.GetBoolean("multifire"));
			Assert.Equal(-3, reader.GetInteger("count"));
			Assert.Equal(5000000000L, reader.GetLong("size"));
			Assert.Equal(4000000000u, reader.GetUInteger("mask"));
			Assert.Equal(TimeUnit.Hours, reader.GetEnum<TimeUnit>("units", true));
			Assert.Equal(new[] { "a", "b" }, reader.GetStringArray("names", '|'));
			// Booleans are written as YES, enums by their lower-case parameter and arrays joined
			// with the given separator.
			Assert.Equal("<FILE PATH=\"/in\" MULTIFIRE=\"YES\" COUNT=\"-3\" SIZE=\"5000000000\" MASK=\"4000000000\" UNITS=\"hours\" NAMES=\"a|b\" />", markup.GetMarkup());
		}

		[Fact]
		public void ParseLowercasesTheIdAndMatchesNamesInAnyCase()
		{
			TriggerMarkup markup = TriggerMarkup.CreateFromXml("<File Path=\"/in\" enabled=\"no\" />");
			// The tag name is lower-cased into TriggerId, while GetMarkup writes it upper case.
			Assert.Equal("file", markup.TriggerId);
			Assert.True(markup.Has("PATH"));
			Assert.Equal("/in", markup.GetString("path"));
			// The value "no" keeps its case; only the name is upper-cased.
			Assert.Equal("<FILE PATH=\"/in\" ENABLED=\"no\" />", markup.GetMarkup());
		}

		[Fact]
		public void BooleansAreYesOrNoAndStrictOnlyAtRuntime()
		{
			TriggerMarkup markup = TriggerMarkup.CreateFromXml("<FILE A=\"yes\" B=\"No\" C=\"maybe\" />");
			Assert.True(markup.GetBoolean("a"));
			Assert.False(markup.GetBoolean("b", true));
			// Outside a runtime context, anything but yes or no gives the supplied default.
			Assert.True(markup.GetBoolean("c", true));
			Assert.True(markup.GetBoolean("missing", true));
			Assert.False(markup.GetBoolean(new DesignContext(), "c"));
			// Only a runtime context turns the same text into a FormatException.
			Assert.Throws<FormatException>(() => markup.GetBoolean(new RuntimeContext(), "c"));
		}

		[Fact]
		public void EnumsUseTheirParameterAndLeaveOutTheFirstMember()
		{
			TriggerMarkup markup = TriggerMarkup.CreateFromXml("<FILE UNITS=\"MINUTES\" BAD=\"weeks\" />");
			Assert.Equal(TimeUnit.Minutes, markup.GetEnum<TimeUnit>("units"));
			// An unknown parameter gives the enum's first member, not the default passed; the
			// default covers only a missing key.
			Assert.Equal(TimeUnit.Milliseconds, markup.GetEnum<TimeUnit>("bad", TimeUnit.Days));
			Assert.Equal(TimeUnit.Days, markup.GetEnum<TimeUnit>("missing", TimeUnit.Days));

			// With false, writing the first member removes the key, while another member is stored
			// by its parameter.
			markup.Set("units", TimeUnit.Milliseconds, false);
			Assert.False(markup.Has("units"));
			markup.Set("units", TimeUnit.Seconds, false);
			Assert.Equal("seconds", markup.GetString("units"));
		}

		[Fact]
		public void MissingRequiredOrBadNumbersThrow()
		{
			IAmlReader reader = TriggerMarkup.CreateFromXml("<FILE N=\"many\" />");
			// The required getters throw MissingRequiredParameterException for an absent key and
			// FormatException for text that is not a number.
			Assert.Throws<MissingRequiredParameterException>(() => reader.GetEnum<TimeUnit>("units", true));
			Assert.Throws<MissingRequiredParameterException>(() => reader.GetInteger("x"));
			Assert.Throws<MissingRequiredParameterException>(() => reader.GetLong("x"));
			Assert.Throws<MissingRequiredParameterException>(() => reader.GetUInteger("x"));
			Assert.Throws<FormatException>(() => reader.GetInteger("n"));
			Assert.Throws<FormatException>(() => reader.GetLong("n"));
			Assert.Throws<FormatException>(() => reader.GetUInteger("n"));
			// The default-taking getters return the default for unparsable text as well as for a
			// missing key.
			Assert.Equal(7, reader.GetIntegerDefault("n", 7));
			Assert.Equal(7L, reader.GetLongDefault("n", 7));
			Assert.Equal(7u, reader.GetUIntegerDefault("n", 7));
		}

		[Fact]
		public void DefaultWritersLeaveOutWhatDefaultReadersGiveBack()
		{
			TriggerMarkup markup = TriggerMarkup.CreateFromTriggerId("file");
			IAmlWriter writer = markup;
			IAmlReader reader = markup;
			writer.SetStringDefault("s", "x", "x");
			writer.SetEnumDefault("e", TimeUnit.Days, TimeUnit.Days);
			writer.SetBooleanDefault("b", true, true);
			writer.SetIntegerDefault("i", 2, 2);
			writer.SetUIntegerDefault("u", 2, 2);
			writer.SetLongDefault("l", 2, 2);
			writer.SetStringArray("a", new string[0], ',', false);
			// Each value equals its default and the array is empty, so nothing is written.
			Assert.Equal("<FILE />", markup.GetMarkup());
			Assert.Equal("x", reader.GetStringDefault("s", "x"));
			Assert.Equal(TimeUnit.Days, reader.GetEnumDefault("e", TimeUnit.Days));
			Assert.True(reader.GetBooleanDefault("b", true));
			// A missing array key gives the default array here, and an empty array from the plain
			// getter.
			Assert.Equal(new[] { "d" }, reader.GetStringArrayDefault("a", ',', new[] { "d" }));
			Assert.Empty(reader.GetStringArray("a", ','));

			// Non-default values are stored and read back as given.
			writer.SetStringDefault("s", "y", "x");
			writer.SetEnumDefault("e", TimeUnit.Hours, TimeUnit.Days);
			writer.SetBooleanDefault("b", false, true);
			writer.SetIntegerDefault("i", 3, 2);
			writer.SetUIntegerDefault("u", 3, 2);
			writer.SetLongDefault("l", 3, 2);
			Assert.Equal("y", reader.GetStringDefault("s", "x"));
			Assert.Equal(TimeUnit.Hours, reader.GetEnumDefault("e", TimeUnit.Days));
			Assert.False(reader.GetBooleanDefault("b", true));
			Assert.Equal(3, reader.GetIntegerDefault("i", 2));
			Assert.Equal(3u, reader.GetUIntegerDefault("u", 2));
			Assert.Equal(3L, reader.GetLongDefault("l", 2));
		}

		[Fact]
		public void DateTimeArraysAreStoredInvariantAndReadInTheCurrentCulture()
		{
			// The culture is switched on this thread and restored in the finally block, so later
			// tests run under the original one.
			CultureInfo culture = CultureInfo.CurrentCulture;
			TriggerMarkup markup = TriggerMarkup.CreateFromTriggerId("file");
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				// The input is parsed in the current culture and stored in the invariant format,
				// whatever culture wrote it.
				markup.SetStringDateTimeArray("when", new[] { "31.12.2026 13:05:00", "01.02.2027 00:00:00" }, ';', false);
				Assert.Equal("12/31/2026 13:05:00;02/01/2027 00:00:00", markup.GetString("when"));

				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				// The expected strings come from DateTime.ToString, so reading formats each stored
				// value in the current culture. The StartsWith check pins the en-US form.
				string[] expected = { new DateTime(2026, 12, 31, 13, 5, 0).ToString(), new DateTime(2027, 2, 1).ToString() };
				Assert.Equal(expected, markup.GetStringDateTimeArray("when", ';'));
				Assert.StartsWith("12/31/2026 1:05:00", expected[0]);
				// A missing key gives the supplied default array.
				Assert.Equal(new[] { "d" }, markup.GetStringDateTimeArrayDefault("none", ';', new[] { "d" }));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void BooleanBackToItsDefaultRemovesTheOldValue()
		{
			TriggerMarkup markup = TriggerMarkup.CreateFromXml("<FILE ENABLED=\"YES\" DISABLED=\"NO\" />");
			// Setting a boolean to its default removes the stored value instead of writing it. The
			// default is false here and true when passed as the third argument.
			markup.Set("enabled", false);
			markup.Set("disabled", true, true);
			Assert.False(markup.GetBoolean("enabled"));
			Assert.True(markup.GetBoolean("disabled", true));
			Assert.Equal("<FILE />", markup.GetMarkup());
		}
	}
}
