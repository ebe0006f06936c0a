/*
 * Sends page views and events to Google Analytics by building a tracking-pixel URL and firing a
 * WWW request that nothing waits on. Settings stores the account and domain used by every later
 * call, and LogEvent does nothing until a non-empty domain is set. LogPage is LogEvent with an
 * empty category and action, which leaves out the event fields. The parameter table is a static
 * Hashtable shared by all calls and cleared at the start of each.
 */
using UnityEngine;
using System.Collections;

public sealed class GoogleAnalyticsHelper : MonoBehaviour {
	private static string accountid;
	private static string domain = string.Empty;
	static Hashtable requestParams= new Hashtable();
	public static GoogleAnalyticsHelper instance ;
	
	public void Awake()
	{
		// Instance returns null until some object's Awake has run; the last one to wake wins.
		instance = this;
	}
	
	public static GoogleAnalyticsHelper Instance
	{
		get 
		{			
			return instance;
		}
	}
	
	public static void Settings(string p_accountid,string p_domain)
	{
		domain =  p_domain;
		accountid =  p_accountid;
	}
	
	public static void LogPage( string page )
	{
		LogEvent( page, string.Empty , string.Empty , string.Empty , 0 );
	}
	
	public static void LogEvent(string page, string category , string action , string opt_label , int opt_value)
	{		

		if(domain.Length == 0) return;
		
		string eq = "%3D" ;
		string semicolon = WWW.EscapeURL(";");
		string plus = WWW.EscapeURL("+");
		string pipe = "%7C";
		string cookie = "__utma%3D{0}.{1}.{2}.{3}.{4}.2" + semicolon + plus;
		string utmcsr_direct = "utmcsr" + eq + "(direct)" + pipe + "utmccn" + eq  + "(direct)" + pipe + "utmcmd" + eq + "(none)" + semicolon ;
		
		int timespanInt = UnityEngine.Random.Range(10000000,99999999);
		int RandomVal = UnityEngine.Random.Range(1000000000,2000000000);
		
		long timestamp = GetEpochTime();
		

		string cookie_data = timespanInt + "." + timestamp + ".2.2.2." + utmcsr_direct;
		
		// Fills the cookie template: {0} is the random eight-digit number, {1} the random
		// ten-digit one, and {2} to {4} the same epoch seconds.
		cookie = System.String.Format(cookie,timespanInt,RandomVal, timestamp,timestamp,timestamp);
		
		if(page.Length == 0)page = Application.loadedLevelName;
		
		requestParams.Clear();
		
		requestParams.Add("utmwv", "4.6.5");
		
		requestParams.Add("utmn", RandomVal.ToString());
		requestParams.Add("utmhn", WWW.EscapeURL(domain));
		requestParams.Add("utmcs", "ISO-8859-1");
		requestParams.Add("utmsr", Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		requestParams.Add("utmsc", "24-bit");
		requestParams.Add("utmul", "nl");
		requestParams.Add("utmje", "0");
		requestParams.Add("utmfl", "-");
		requestParams.Add("utmdt", WWW.EscapeURL(page));
		requestParams.Add("utmhid", RandomVal.ToString());
		requestParams.Add("utmr", "-");
		requestParams.Add("utmp", WWW.EscapeURL(page));
		requestParams.Add("utmac", accountid);
		requestParams.Add("utmcc", cookie + "__utmz" + eq + cookie_data);

		// additional data we want to collect for events
		if ( category.Length > 0 && action.Length > 0)
		{
			// Example: category Level, action Start, label Retry and value 2 give
			// 5(Level*Start*Retry)(2); with no label the value is dropped, giving 5(Level*Start).
			string utme_data = "5(" + category + "*" + action  ;
			if(opt_label.Length > 0)
			{
				utme_data += "*" + opt_label + ")(" + opt_value.ToString() + ")";
			}else
			{
				utme_data += ")";
			}
			requestParams.Add("utme",utme_data);
			requestParams.Add("utmt","event");
			
		}

		ArrayList request = new ArrayList();		
		// Hashtable key order is not fixed, so the order of parameters in the URL can vary.
		foreach(string key in requestParams.Keys)
		{
			request.Add(key + "=" + requestParams[key]);
		}
		
		string url = "http://www.google-analytics.com/__utm.gif?" + string.Join( "&" , request.ToArray ( typeof( string ) ) as string[] );
		
		new WWW( url );
	}

	private static long GetEpochTime() 
	{		
		System.DateTime presentTime = System.DateTime.UtcNow; 
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		System.TimeSpan span = presentTime.Subtract(epochStart);
		// Whole seconds since 1970 UTC, e.g. 1 day 2 h 3 min 4 s gives ((24+2)*60+3)*60+4 = 93784.
		return ((((span.Days * 24) + span.Hours) * 60) + span.Minutes) * 60 + span.Seconds;
	}
	
}
