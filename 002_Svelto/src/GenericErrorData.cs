/*
 * What an error or info dialogue shows: header, body, the OK button's text and what it does, and
 * optionally a second button (its text and action).
 */
using System;

internal sealed class GenericErrorData
{
    public string header;
    public string body;
    public string okButtonText;
    public string alternativeButtonText;
    public Action onOkClicked;
    public Action onAlternativeClicked;

    public GenericErrorData()
    {
    }

    public GenericErrorData(string header, string body, string okButtonText, Action onOkClicked)
    {
        this.header = header;
        this.body = body;
        this.okButtonText = okButtonText;
        this.onOkClicked = onOkClicked;
    }

    public GenericErrorData(string header, string body, string okButtonText, string alternativeButtonText, Action onOkClicked, Action onAlternativeClicked)
        : this(header, body, okButtonText, onOkClicked)
    {
        this.alternativeButtonText = alternativeButtonText;
        this.onAlternativeClicked = onAlternativeClicked;
    }
}
