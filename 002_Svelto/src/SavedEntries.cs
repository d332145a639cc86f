/*
 * Reads requirement entries from a database object. Each element of its Requirements array
 * supplies an item type from key i and a requirement value from key r, cast to ConfigValue.
 * Without that key the list stays empty.
 */
using System.Collections.Generic;
using PlayerIOClient;

internal sealed class SavedEntries {
	public List<RemoteValue> Entries = new List<RemoteValue> ();

	public SavedEntries ()
	{
	}

	public SavedEntries (DatabaseObject dataString)
	{
		this.Entries.Clear ();
		if (dataString.Contains ("Requirements")) {
			DatabaseArray array = dataString.GetArray ("Requirements");
            foreach (KeyValuePair<int, object> current in array.IndexesAndValues)
            {
                DatabaseObject databaseObject = current.Value as DatabaseObject;
                string itemType = databaseObject.GetString ("i");
                ConfigValue requirement = (ConfigValue)databaseObject.GetInt ("r");
                this.Entries.Add (new RemoteValue (itemType, requirement));
            }
        }
	}
}
