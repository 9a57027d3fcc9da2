/*
 * Error types for trigger settings, where each subclass reports a numeric code from TriggerError.
 * The private parameterless constructor forces subclasses to pass a message.
 * MissingRequiredParameterException puts the parameter name into its message when given one, and
 * reports 5000.
 */
using System;

namespace AutoMate.Triggers
{
	internal enum TriggerError
	{
		MissingRequiredParameter = 5000,
		InvalidType = 5001,
		EncryptionFailed = 5002,
		DecryptionFailed = 5003
	}

	public abstract class TriggerException : Exception
	{
		private TriggerException()
		{
		}

		protected TriggerException(string message) : base(message)
		{
		}

		public abstract int Code { get; }
	}

	public class MissingRequiredParameterException : TriggerException
	{
		public MissingRequiredParameterException() : base(AutoMate.Resources.Triggers.R.ErrorMissingRequiredParameter)
		{
		}

		public MissingRequiredParameterException(string paramName) : base(string.Format(AutoMate.Resources.Triggers.R.ErrorMissingRequiredParameter_f, paramName))
		{
		}

		public override int Code
		{
			get { return (int)TriggerError.MissingRequiredParameter; }
		}
	}
}
