/*
 * Registry of trigger definitions for the running host suite, and the factory that converts
 * between binders, markup and constructs. Subclasses feed trigger types to LoadTriggerDefinition,
 * which skips types the suite does not support and fills four maps: by markup id, construct type,
 * license id and binder type. The Create methods use those maps and the TriggerAttribute on each
 * trigger class to create binders, markup or constructs by reflection, setting the binder's Suite
 * before Load. License activation is a separate set of ids, replaced as a whole by
 * SetActiveTriggerLicenseIds and queried by IsTriggerActive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AutoMate.Utilities.v11;
using AutoMate.Constructs.v11;

namespace AutoMate.Triggers
{
	public abstract class TriggerLibrary
	{
		/// <summary>
		/// Id and license id lookups ignore case. Type lookups use exact runtime types, so a
		/// subclass of a registered binder or construct is not found.
		/// </summary>
		protected TriggerLibrary()
		{
			TriggerMap = new Dictionary<string, Trigger>(StringComparer.InvariantCultureIgnoreCase);
			TriggerLicenseIdMap = new Dictionary<string, Trigger>(StringComparer.InvariantCultureIgnoreCase);
			TriggerConstructMap = new Dictionary<Type, Trigger>();
			BinderMap = new Dictionary<Type, Trigger>();
			ActiveTriggerLicenseIds = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

			MajorVersion = InfoManager.GetMajorVersion();
			
			// Suite is always exactly one flag, which LoadTriggerDefinition tests against each
			// trigger's SupportedSuites.
			if (InfoManager.IsBPA)
				Suite = HostSuite.BPA;
			else
				Suite = HostSuite.AutoMate;
		}

		public int MajorVersion { get; private set; }
		public HostSuite Suite { get; private set; }

		/// <summary>
		/// Used as a set; every stored value is true.
		/// </summary>
		protected Dictionary<string, bool> ActiveTriggerLicenseIds { get; private set; }
		protected Dictionary<string, Trigger> TriggerMap { get; private set; }
		protected Dictionary<Type, Trigger> TriggerConstructMap { get; private set; }
		protected Dictionary<string, Trigger> TriggerLicenseIdMap { get; private set; }
		protected Dictionary<Type, Trigger> BinderMap { get; private set; }

		public Trigger GetTriggerFromBinderType(Type binderType)
		{
			if (!BinderMap.ContainsKey(binderType))
				return null;

			return BinderMap[binderType];
		}

		public Trigger GetTriggerFromLicenseId(string licenseId)
		{
			if (!TriggerLicenseIdMap.ContainsKey(licenseId))
				return null;

			return TriggerLicenseIdMap[licenseId];
		}

		/// <summary>
		/// Matches on runtime type, so any instance of a loaded trigger class yields its id.
		/// Returns null when the class was never loaded.
		/// </summary>
		public string GetTag(Trigger trigger)
		{
			string id = null;
			foreach (var pair in TriggerMap)
			{
				if (pair.Value.GetType() == trigger.GetType())
				{
					id = pair.Key;
					break;
				}
			}
			return id;
		}

		/// <summary>
		/// Returns null when the trigger is unregistered or its attribute names no construct type.
		/// A trigger registered by LoadTriggerDefinition always has the attribute, so
		/// FirstOrDefault is not null here.
		/// </summary>
		public TriggerConstruct CreateConstruct(Trigger trigger)
		{
			string id = GetTag(trigger);
			if (id == null)
				return null;

			Type type = trigger.GetType();
			TriggerAttribute attribute = (TriggerAttribute)type.GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute.Construct == null)
				return null;

			return (TriggerConstruct)Activator.CreateInstance(attribute.Construct);
		}

		/// <summary>
		/// The tagline carries only the trigger id, with no settings.
		/// </summary>
		public TriggerMarkup CreateTagline(Trigger trigger)
		{
			string id = GetTag(trigger);
			if (id == null)
				return null;
			TriggerMarkup tagline = TriggerMarkup.CreateFromTriggerId(id);
			tagline.Trigger = trigger;
			return tagline;
		}

		/// <summary>
		/// The lowercased root element name of the XML becomes the trigger id that is looked up in
		/// TriggerMap.
		/// </summary>
		public IBinder CreateAndInitializeBinder(string aml)
		{
			TriggerMarkup tagline = TriggerMarkup.CreateFromXml(aml);

			return this.CreateAndInitializeBinder(tagline);
		}

		/// <summary>
		/// Returns null when the construct type or the trigger's binder type is unknown.
		/// </summary>
		public IBinder CreateAndInitializeBinder(TriggerConstruct construct)
		{
			Type type = construct.GetType();
			if (!TriggerConstructMap.ContainsKey(type))
				return null;

			Trigger trigger = TriggerConstructMap[type];
			Type ttype = trigger.GetType();
			TriggerAttribute attribute = (TriggerAttribute)ttype.GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute.Binder == null)
				return null;

			IBinder binder = (IBinder)Activator.CreateInstance(attribute.Binder);
			binder.Suite = this.Suite;
			binder.Load(construct);
			return binder;
		}

		/// <summary>
		/// The trigger is attached to the tagline before the Binder check, so the tagline keeps it
		/// even when null is returned.
		/// </summary>
		public IBinder CreateAndInitializeBinder(TriggerMarkup tagline)
		{
			if (!TriggerMap.ContainsKey(tagline.TriggerId))
				return null;

			Trigger trigger = TriggerMap[tagline.TriggerId];
			tagline.Trigger = trigger;
			Type type = trigger.GetType();
			TriggerAttribute attribute = (TriggerAttribute)type.GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute.Binder == null)
				return null;

			IBinder binder = (IBinder)Activator.CreateInstance(attribute.Binder);
			binder.Suite = this.Suite;
			binder.Load(tagline);
			return binder;
		}

		/// <summary>
		/// The binder is loaded from an empty tagline, so it holds whatever the binder reads for
		/// absent settings.
		/// </summary>
		public IBinder CreateBinder(Trigger trigger)
		{
			string id = GetTag(trigger);
			if (id == null)
				return null;

			Type type = trigger.GetType();
			TriggerAttribute attribute = (TriggerAttribute)type.GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute.Binder == null)
				return null;

			TriggerMarkup tagline = CreateTagline(trigger);
			IBinder binder = (IBinder)Activator.CreateInstance(attribute.Binder);
			binder.Suite = Suite;
			binder.Load(tagline);
			return binder;
		}

		public TriggerMarkup CreateAndInitializeTagline(IBinder binder)
		{
			return this.CreateTagline(binder, true);
		}

		/// <summary>
		/// With copyContents false, the tagline holds only the id, as CreateTagline(Trigger) gives.
		/// </summary>
		public TriggerMarkup CreateTagline(IBinder binder, bool copyContents)
		{
			if (binder == null || !BinderMap.ContainsKey(binder.GetType()))
				return null;

			Trigger trigger = BinderMap[binder.GetType()];
			TriggerMarkup tagline = CreateTagline(trigger);
			if (copyContents)
				binder.Save(tagline);
			return tagline;
		}

		public TriggerConstruct CreateAndInitializeConstruct(IBinder binder)
		{
			return this.CreateConstruct(binder, true);
		}

		/// <summary>
		/// Works like CreateTagline(IBinder, bool) but yields a construct; it also returns null
		/// when the trigger has no Construct type.
		/// </summary>
		public TriggerConstruct CreateConstruct(IBinder binder, bool copyContents)
		{
			if (binder == null || !BinderMap.ContainsKey(binder.GetType()))
				return null;

			Trigger trigger = BinderMap[binder.GetType()];
			TriggerConstruct construct = this.CreateConstruct(trigger);
			if (copyContents)
				binder.Save(construct);
			return construct;
		}

		/// <summary>
		/// Two binders are equal when both are null, or when they share a type and their saved
		/// markup strings match exactly.
		/// </summary>
		public bool BindersEqual(IBinder binder1, IBinder binder2)
		{
			if (binder1 == null)
				return binder2 == null;

			if (binder2 == null || binder1.GetType() != binder2.GetType())
				return false;

			TriggerMarkup markup1 = CreateTagline(binder1, true);
			TriggerMarkup markup2 = CreateTagline(binder2, true);
			return string.Equals(markup1.GetMarkup(), markup2.GetMarkup());
		}

		/// <summary>
		/// An id that is already loaded returns the first instance created for it, so the same type
		/// can be loaded again safely, and a second class claiming that id is ignored. Suite filter
		/// example: SupportedSuites AutoMate (1) in a BPA library (2) gives 1 &amp; 2 = 0, so the
		/// type is skipped.
		/// </summary>
		protected Trigger LoadTriggerDefinition(Type t)
		{
			if (!t.IsSubclassOf(typeof(Trigger)))
			{
				System.Diagnostics.Debug.WriteLine(string.Format("{0} is not a Trigger subclass", t));
				return null;
			}

			TriggerAttribute attribute = (TriggerAttribute)t.GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute == null || string.IsNullOrEmpty(attribute.Id))
				return null;

			if ((attribute.SupportedSuites & this.Suite) == 0)
				return null;

			if (TriggerMap.ContainsKey(attribute.Id))
				return TriggerMap[attribute.Id];

			// Library is set before the trigger can be reached through any map.
			Trigger trigger = (Trigger)Activator.CreateInstance(t);
			trigger.Library = this;
			TriggerMap.Add(attribute.Id, trigger);
			// Dictionary.Add throws if another trigger already uses the same construct type or
			// license id, or if LicenseId is null. A trigger without a construct registers too.
			if (attribute.Construct != null)
				TriggerConstructMap.Add(attribute.Construct, trigger);
			TriggerLicenseIdMap.Add(attribute.LicenseId, trigger);
			if (attribute.Binder != null)
				BinderMap.Add(attribute.Binder, trigger);
			return trigger;
		}

		protected string ApplicationPath
		{
			get
			{
				// This is the directory of the assembly that contains TriggerLibrary, which need
				// not be the host executable's.
				return Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
			}
		}

		protected string HelpFilePath
		{
			get
			{
				return Path.Combine(this.ApplicationPath, this.Suite == HostSuite.BPA ? "bpa.chm" : "am.chm");
			}
		}

		[ComVisible(false)]
		public IEnumerable<Trigger> LoadedTriggers
		{
			get
			{
				// Triggers follow the position of their class name in GetTriggerOrder. A name not
				// in that list gets index -1 and sorts ahead of all listed ones, and because
				// OrderBy is stable, such triggers keep map order among themselves.
				return TriggerMap.Values.OrderBy(trigger => Array.IndexOf(GetTriggerOrder(), trigger.GetType().Name));
			}
		}

		private static string[] GetTriggerOrder()
		{
			return new[]
			{	
				"ScheduleTrigger",
				"FileTrigger",
				"WindowTrigger",
				"KeyEventTrigger",
				"ProcessTrigger",
				"ServiceTrigger",
				"DatabaseTrigger",
				"EventLogTrigger",
				"PerformanceTrigger",
				"WMITrigger",
				"SNMPTrigger",
				"StartupTrigger",
				"IdleTrigger",
				"SharePointTrigger",
				"EmailTrigger"
			};
		}
		
		/// <summary>
		/// Returns a fresh copy of the registered license ids; changing it leaves the map
		/// untouched.
		/// </summary>
		public ArrayList TriggerLicenseIds
		{
			get
			{
				return new ArrayList(TriggerLicenseIdMap.Keys);
			}
		}
		
		/// <summary>
		/// Replaces the whole active set. Entries are split on Environment.NewLine, empty entries
		/// are dropped, and entries are not trimmed. Example on Windows: A\r\nB\r\n\r\nb yields A
		/// and B, since b repeats B when case is ignored. Null or blank input leaves nothing
		/// active.
		/// </summary>
		public void SetActiveTriggerLicenseIds(string triggerLicenseIds)
		{
			ActiveTriggerLicenseIds.Clear();
			if ( !string.IsNullOrWhiteSpace(triggerLicenseIds) )
			{
				foreach( var licenseId in  triggerLicenseIds.Split( new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries ))
				{
					if ( !ActiveTriggerLicenseIds.ContainsKey(licenseId) )
					    ActiveTriggerLicenseIds.Add( licenseId, true );
				}
			}
		}
		
		/// <summary>
		/// The lookup ignores case, matching how the ids were stored.
		/// </summary>
		public bool IsTriggerActive( string triggerLicenseId )
		{
			return ActiveTriggerLicenseIds.ContainsKey(triggerLicenseId);
		}
	}
}
