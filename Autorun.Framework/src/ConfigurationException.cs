/*
 * Defines the exception type raised for configuration errors.
 */
using System;

namespace AutoRun
{
	internal class ConfigurationException : Exception
	{
		public ConfigurationException(string message) : base(message)
		{
		}

		public ConfigurationException()
		{
		}
	}
}
