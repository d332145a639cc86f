/*
 * Error-message texts: StringTableSetup gives a title and a body per ServiceCodes value (row i is
 * code i) and the failure reason texts, in FailureReasons order.
 */
internal sealed class StringTable
{
    private static readonly StringTable instance = new StringTable();

    private string[,] texts;
    private string[] reasons;

    public static StringTable Instance
    {
        get { return instance; }
    }

    public void Init(string[,] titlesAndBodies)
    {
        texts = titlesAndBodies;
    }

    public void InitReasons(string[] reasonTexts)
    {
        reasons = reasonTexts;
    }

    public string GetTitle(ServiceCodes code)
    {
        return texts[(int)code, 0];
    }

    public string GetBody(ServiceCodes code)
    {
        return texts[(int)code, 1];
    }
}
