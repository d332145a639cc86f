/*
 * Sends page-view and event hits to Google Analytics as an HTTP GET. LogPage is LogEvent with
 * empty event fields. LogEvent builds cookie-style values from random numbers and the elapsed
 * time, and fills the shared static Params table with the request fields. It then joins the table
 * into a query string and runs the WWW request as a coroutine on TaskRunner.
 */
using System;
using System.Collections;
using UnityEngine;

public static class GoogleAnalyticsHelper {
	static string AccountID = "UA-XXXXXXXX-X";
	static string AppName = "UnknownUnknownUnknown";//!!Please override this name
    static string Usage = "SCCAgAAT~";
    static Hashtable Params = new Hashtable();

    public static void LogPage(string page) {
        // A page view is an event call with empty category and action, so LogEvent adds no utme
        // field.
        LogEvent(page, string.Empty, string.Empty, string.Empty, 0);
    }

    public static void LogEvent(string page, string category, string action, string opt_label, int opt_value) {
        if (AppName.Length == 0) {
            Print.Log("Error!! No Application Name.");
            return;
        }

        //variables common in cookie and url.
        long strUtmt;	//time
        long r = UnityEngine.Random.Range(10000000, 99999999);	//random_value ((10^7 ... 10^8-1)
        string strUtma;
        string strUtmz;
        long strUtmn = UnityEngine.Random.Range(1000000000, 2000000000);

        strUtmt = MilisecondsFromYear();

        strUtma = "2";
        strUtmz = "1000000000";

        // Joins the random id, the request number and the timestamp three times with dots, then
        // ends with escaped direct-source text.
        string strUtmcc = r+"."+strUtmn+"."+strUtmt+"."+strUtmt+"."+strUtmt+".2%3B%2B"+UnityEngine.WWW.EscapeURL("(direct)")+UnityEngine.WWW.EscapeURL(";");
        string u = "utmcsr%3D"+strUtma+"."+strUtmz+"%7Cutmccn%3D"+strUtma+"."+strUtmz+"%7Cutmcmd%3D"+strUtma+"%3B%2B"+UnityEngine.WWW.EscapeURL("(direct)");

        string strUtmcc2 = r+"."+strUtmt+"%2Fis_working.3172.2391.1.pv."+u;

        //check page name empty
        if (page.Length == 0) {
            // An empty page name falls back to the loaded scene name.
            page = UnityEngine.Application.loadedLevelName;
        }
		
        // The table is static and shared by every call, so it is cleared first; Hashtable.Add
        // throws on a key left over from the previous hit.
        Params.Clear();

        Params.Add("_v", "5.2.1");
        Params.Add("utmn", strUtmn.ToString());
        Params.Add("utmhn", UnityEngine.WWW.EscapeURL(AppName));
        Params.Add("utmcs", "UTF-8");
        Params.Add("utmsr", Screen.currentResolution.width +"x"+ Screen.currentResolution.height);
        Params.Add("utmsc", "24-bit");
        Params.Add("utmul", "en-us");
        Params.Add("utmje", "0");
        Params.Add("utmfl", "-");
        Params.Add("utmdt", UnityEngine.WWW.EscapeURL(page));
        Params.Add("utmhid", strUtmn.ToString());
        Params.Add("utmr", "-");
        Params.Add("utmp", page);
        Params.Add("utmac", AccountID);
        Params.Add("utmcc", "__utma%3D"+strUtma+strUtmcc+"%3B%2B__utmz%3D"+strUtma+strUtmcc2);
        Params.Add("utmu", Usage);

        if (category.Length>0 && action.Length>0) {
            // Example: category Menu, action Open, label Play and value 3 give
            // 5(Menu*Open*Play(3)); with an empty label the result is 5(Menu*Open) and the value
            // is dropped.
            string strUtme = "5("+category+"*"+action;
            if (opt_label.Length>0) {
                strUtme += ("*"+opt_label+"("+opt_value.ToString()+")");
            }else{
                strUtme+=")";
            }
            Params.Add("utme", strUtme);	// event name
            Params.Add("utmtid", "1142757168");
        }

        ArrayList query = new ArrayList();
        // Hashtable does not keep insertion order, so the query fields come out in no fixed order.
        foreach (string key in Params.Keys) {
            query.Add(key + "=" + Params[key]);
        }

        string url = "http://www.google-analytics.com/collect?"+String.Join("&", (string[])query.ToArray(typeof(string)));

        WWW www = new WWW(url);
        TaskRunner.Instance.Run(WaitForRequest(www));
    }

    private static IEnumerator WaitForRequest(WWW www) {
        yield return www;
        if (www.error != null) {
            Print.Log("Error!! : ");
        }
    }

    /// <summary>
    /// Returns whole seconds, with no milliseconds, elapsed since a fixed local reference time.
    /// Example: 1 day 2 h 3 min 4 s gives ((1*24+2)*60+3)*60+4 = 93784.
    /// </summary>
    static long MilisecondsFromYear() {
        DateTime nowTime = DateTime.Now;
        DateTime limitTime = Convert.ToDateTime("2012/06/01 00:00:00.000");
        
        TimeSpan difTime = nowTime.Subtract(limitTime);
        long millDif = (((difTime.Days*24 +difTime.Hours)*60+difTime.Minutes)*60+difTime.Seconds);
        return millDif;
    }
}
