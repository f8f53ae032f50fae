/*
 * Exception carrying a CommandExceptionType with its message; the parameterless constructor leaves
 * type at its default value.
 */
using System;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
	public class CommandException : Exception
	{
		public CommandException()
		{
		}

		public CommandException(string message, CommandExceptionType exceptionType) : base(message)
		{
			type = exceptionType;
		}

		public CommandExceptionType type { get; set; }
	}
}
