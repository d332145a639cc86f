/*
 * Uses PlayerIO BigDB to check that a friend appears in the local player's list with a field value
 * of 2. If so, it derives a shared room id and messages both players with it. The lookup is
 * asynchronous, and results arrive through onSuccess with the room id or onFailed with a message.
 */
using System.Collections.Generic;

internal sealed class FriendListStore {
    public FriendListStore() {
    }
    public static void RequestFriendConfirmation(string localName, string friendName, System.Action<string> onSuccess, System.Action<string> onFailed) {
        string[] array = new string[1] { localName };
        LoadKeys(array, delegate(PlayerIOClient.DatabaseObject[] dbObj) {
            List<string> friendList = GetConfirmedFriends(GetFriendsArray(dbObj[0]));
            if (!friendList.Contains(friendName)) {
                onFailed(StringDecoder.GetString(-62498320));
            } else {
                string roomId = string.Empty;
                // Puts the name that sorts later first so both players derive the same id
                // whichever side calls; "bob" and "al" give "bobal" plus the suffix either way.
                if (localName.CompareTo(friendName) > 0) {
                    roomId = localName + friendName + StringDecoder.GetString(-62498374);
                } else {
                    roomId = friendName + localName + StringDecoder.GetString(-62498374);
                }
                // Both messages have the same type and room id; the local player's copy names the
                // friend and the friend's copy names the local player.
                PlayerIOClient.Message inviteMsg = PlayerIOClient.Message.Create(StringDecoder.GetString(-62498409));
                PlayerIOClient.Message acceptMsg = PlayerIOClient.Message.Create(StringDecoder.GetString(-62498409));
                inviteMsg.Add(roomId);
                acceptMsg.Add(roomId);
                inviteMsg.Add(friendName);
                acceptMsg.Add(localName);
                RoomConnectionManager.GetInstance().SendToRoom(localName, inviteMsg);
                RoomConnectionManager.GetInstance().SendToRoom(friendName, acceptMsg);
                onSuccess(roomId);
            }
        });
    }
    private static List<string> GetConfirmedFriends(PlayerIOClient.DatabaseArray friends) {
        List<string> list = new List<string>();
        for (int i = 0; i < friends.Count; i++) {
            // Only entries whose integer field equals 2 are collected, by their string field.
            if (friends.GetObject(i).GetInt(StringDecoder.GetString(-62498387)) == 2) {
                list.Add(friends.GetObject(i).GetString(StringDecoder.GetString(-62498398)));
            }
        }
        return list;
    }
    private static PlayerIOClient.DatabaseArray GetFriendsArray(PlayerIOClient.DatabaseObject record) {
        if (!record.Contains(StringDecoder.GetString(-62498731))) {
            // A record lacking the array gets an empty one, so a new player has no confirmed
            // friends and the request fails.
            record.Set(StringDecoder.GetString(-62498731), new PlayerIOClient.DatabaseArray());
        }
        return record.GetArray(StringDecoder.GetString(-62498731));
    }
    private static void LoadKeys(string[] keys, System.Action<PlayerIOClient.DatabaseObject[]> callback) {
        ConnectionManager.GetInstance().RunWithClient(delegate(PlayerIOClient.Client client) {
            // LoadKeysOrCreate creates records that are missing, so a player never stored before
            // still gets one record back.
            client.BigDB.LoadKeysOrCreate(StringDecoder.GetString(-62498361), keys, delegate(PlayerIOClient.DatabaseObject[] dbObj) {
                callback(dbObj);
            });
        });
    }
}
