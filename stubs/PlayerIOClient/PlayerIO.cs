/*
 * Stand-in for the Player.IO client's entry points: sign-in (Authenticate, Connect, CalcAuth,
 * password recovery) and the Client it hands back with its services. There is no server: any user
 * signs in, results arrive on the engine's next frame as the real client delivers them, the error
 * log prints, and PayVault answers that payments are not available.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PlayerIOClient
{
	public static class PlayerIO
	{
		private static readonly QuickConnect quickConnect = new QuickConnect();

		public static QuickConnect QuickConnect
		{
			get { return quickConnect; }
		}

		// A simple user's connect id is the user name behind a six-letter prefix.
		public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			string username;
			authenticationArguments.TryGetValue("username", out username);
			Client client = new Client("simple" + username);
			Engine.Post(delegate { successCallback(client); });
		}

		public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Client client = new Client(userId);
			Engine.Post(delegate { successCallback(client); });
		}

		// "<unix seconds>:<hex HMAC-SHA256 of '<unix seconds>:<userId>' keyed by the shared secret>".
		public static string CalcAuth(string userId, string sharedSecret)
		{
			string time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(sharedSecret), Encoding.UTF8.GetBytes(time + ":" + userId));
			return time + ":" + Convert.ToHexString(hash).ToLowerInvariant();
		}
	}

	public class QuickConnect
	{
		// No mail goes out; the request always succeeds.
		public void SimpleRecoverPassword(string gameId, string usernameOrEmail, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			Engine.Post(delegate { successCallback(); });
		}
	}

	public class Client
	{
		public Client(string connectUserId)
		{
			ConnectUserId = connectUserId;
			BigDB = new BigDB();
			Multiplayer = new Multiplayer();
			ErrorLog = new ErrorLog();
			PayVault = new PayVault();
		}

		public string ConnectUserId { get; private set; }

		public BigDB BigDB { get; private set; }

		public Multiplayer Multiplayer { get; private set; }

		public ErrorLog ErrorLog { get; private set; }

		public PayVault PayVault { get; private set; }
	}

	public class ErrorLog
	{
		public void WriteError(string error)
		{
			WriteError(error, null, null, null);
		}

		public void WriteError(string error, Exception exception)
		{
			WriteError(error, exception.Message, exception.StackTrace, null);
		}

		public void WriteError(string error, string details, string stacktrace, Dictionary<string, string> extraData)
		{
			StringBuilder line = new StringBuilder("ErrorLog: " + error);
			if (details != null)
				line.Append(" | " + details);
			if (stacktrace != null)
				line.Append(" | " + stacktrace);
			if (extraData != null)
				foreach (KeyValuePair<string, string> pair in extraData)
					line.Append(" | " + pair.Key + "=" + pair.Value);
			Debug.LogError(line.ToString());
		}
	}

	public class PayVault
	{
		// Payments are not available: every request answers with an error, nothing is bought.
		public void GetBuyCoinsInfo(string provider, Dictionary<string, string> purchaseArguments, Callback<Dictionary<string, string>> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIOError error = new PlayerIOError(ErrorCode.NotAvailable, "payments are not available");
			Engine.Post(delegate { errorCallback(error); });
		}
	}
}
