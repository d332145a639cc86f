/// <summary>
/// Per-connection settings: a header map, a request key, and two switches that are both true by
/// default.
/// </summary>
internal sealed class ConnectionOptions
{
	public System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
	public string requestKey = StringDecoder.GetString(-62494771);
	public bool retryEnabled = true;
	public bool cacheEnabled = true;
}
