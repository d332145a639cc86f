/*
 * Stand-in for the Player.IO client's error: the exception handed to every error callback, with
 * the code that tells what failed.
 */
using System;

namespace PlayerIOClient
{
	public enum ErrorCode
	{
		GeneralError,
		RoomAlreadyExists,
		UnknownRoom,
		UnknownMessageType,
		NotAvailable
	}

	public class PlayerIOError : Exception
	{
		public PlayerIOError(ErrorCode errorCode, string message) : base(errorCode + ": " + message)
		{
			ErrorCode = errorCode;
		}

		public ErrorCode ErrorCode { get; private set; }
	}
}
