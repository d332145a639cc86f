/// <summary>
/// Reasons a service request can fail; LENGTH_IS_THE_LAST_ONE, at 8, counts the real reasons 0 to
/// 7.
/// </summary>
internal enum FailureReasons {
    TIME_OUT = 0,
    DATA_CORRUPTED = 1,
    MESSAGE_NOT_CORRECTLY_SETUP = 2,
    SERVER_DID_NOT_REPLY_CORRECTLY = 3,
    IMPOSSIBLE_TO_JOIN_ROOM = 4,
    SERVER_WAS_UNABLE_TO_REPLY = 5,
    CLIENT_HAS_BEEN_DISCONNECTED = 6,
    SUCCESS_FUNCTION_FAILED = 7,
    LENGTH_IS_THE_LAST_ONE = 8,
}
