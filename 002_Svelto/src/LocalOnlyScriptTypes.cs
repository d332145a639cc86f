using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A simple scriptable object to mark the scripts that are local only in a cube.
/// It is used to check in unit tests which scripts should not be sent.
/// This approach is used so that we do not have to use an attribute on the actual scripts
/// </summary>
public sealed class LocalOnlyScriptTypes : ScriptableObject
{
	/// <summary>
	/// The local only scripts.
	/// </summary>
	public List<string> localOnlyCubeScripts = new List<string>();
}
