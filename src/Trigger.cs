/*
 * Base for a trigger definition, where subclasses supply display text and icons and the class
 * attribute ties them to markup and construct ids. The constructor reads TriggerAttribute once.
 * GetDetails turns a binder into summary text through the Describe hook, followed by the shared
 * binder settings.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using AutoMate.Constructs.v11;
using AutoMate.Resources.Triggers;
using AutoMate.Utilities.v11;

namespace AutoMate.Triggers
{
	public abstract class Trigger
	{
		protected Trigger()
		{
			// Without the attribute, both ids keep their defaults, null and 0.
			// SupportedConstructId is read from a throwaway construct instance, because the
			// numeric type lives on the construct object. A Construct type that is not a
			// TriggerConstruct subclass leaves the id at 0.
			TriggerAttribute attribute = (TriggerAttribute)GetType().GetCustomAttributes(typeof(TriggerAttribute), false).FirstOrDefault();
			if (attribute != null)
			{
				SupportedAmlId = attribute.Id;
				SupportedConstructId = 0;

				if (attribute.Construct != null)
				{
					if (attribute.Construct.IsSubclassOf(typeof(TriggerConstruct)))
					{
						TriggerConstruct construct = (TriggerConstruct)Activator.CreateInstance(attribute.Construct);
						SupportedConstructId = (int)construct.TriggerType;
					}
				}
			}
		}

		public int SupportedConstructId { get; private set; }
		public string SupportedAmlId { get; private set; }

		public abstract string VectorDrawingBrush { get; }
		public abstract string Label { get; }
		public abstract string Title { get; }
		public abstract string Description { get; }
		public abstract Icon TriggerIcon16 { get; }
		public abstract Icon TriggerIcon24 { get; }
		public abstract Icon TriggerIcon32 { get; }
		public abstract Icon TriggerIcon48 { get; }
		public abstract Icon TriggerIcon64 { get; }
		public virtual HelpTopics HelpTopic { get { return HelpTopics.None; } }
		
		public TriggerLibrary Library { get; internal set; }

		protected virtual void Describe(IBinder binder, StringBuilder sb)
		{ }

		/// <summary>
		/// A null binder gives an empty string. Any exception, including one from Describe,
		/// replaces the whole text with the error message, so no partial description is returned.
		/// </summary>
		public string GetDetails(IBinder binder)
		{
			StringBuilder details = new StringBuilder();
			if (binder != null)
			{
				try
				{
					Describe(binder, details);

					if (binder.IgnoreExistingCondition)
					{
						details.Append(R.DontTriggerOnStartup);
					}

					if (binder.IsMultiFiringEnabled)
					{
						details.AppendFormat(R.TriggerAfterMetTimes_f, binder.MultiFireValue);
					}

					if (!binder.IsEnabled)
					{
						details.Append(R.TriggerDisabled);
					}
				}
				catch (Exception)
				{
					return R.ErrorCannotGetDescription;
				}
			}
			return details.ToString();
		}
	}
}
