/*
 * Part of the Player.IO client stand-in: finds and reads the json files that stand in for the
 * server's data (bigdb.json, room.json). A file is looked up, in order, at the path a test set, at
 * the path in the named environment variable, then at PlayerIOClient/<name> next to the running
 * assembly (Stubs.csproj copies both there). A missing file reads as empty. Comments and trailing
 * commas are allowed.
 */
using System;
using System.IO;
using System.Text.Json;

namespace PlayerIOClient
{
	internal static class DataFile
	{
		internal static string Locate(string setPath, string environmentVariable, string fileName)
		{
			if (!string.IsNullOrEmpty(setPath))
				return setPath;
			string fromEnvironment = Environment.GetEnvironmentVariable(environmentVariable);
			if (!string.IsNullOrEmpty(fromEnvironment))
				return fromEnvironment;
			return Path.Combine(AppContext.BaseDirectory, "PlayerIOClient", fileName);
		}

		// The root object of the file, or null when there is no file.
		internal static JsonElement? Read(string path)
		{
			if (!File.Exists(path))
			{
				UnityEngine.Debug.LogWarning("PlayerIO: no data file at " + path);
				return null;
			}
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), options))
				return document.RootElement.Clone();
		}

		// A json string, number or boolean as the value the client would hold: whole numbers as
		// int, or uint/long when too large, others as double.
		internal static object Value(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return element.GetBoolean();
				case JsonValueKind.Number:
					int intValue;
					uint uintValue;
					long longValue;
					if (element.TryGetInt32(out intValue))
						return intValue;
					if (element.TryGetUInt32(out uintValue))
						return uintValue;
					if (element.TryGetInt64(out longValue))
						return longValue;
					return element.GetDouble();
				default:
					return null;
			}
		}
	}
}
