/*
 * Keeps a game clock taken from the HTTP Date header of public web sites and offers a retrying
 * request helper. TimeServer notes the local time and runs Send2 as a coroutine, whose callback
 * ResponseTimeServer parses the header, adds the round-trip time and stamps respon_t.
 * GetServerTime advances that value by local time elapsed since respon_t, and UpdateDate copies it
 * each frame into SERVER_T, UTC_T and CLIENT_T.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class CWebManager : MonoBehaviour
{
    private static CWebManager _instance = null;
    /// <summary>
    /// iProcessNum codes that Send2 checks: DATE passes the Date response header to the callback,
    /// and ARG sets ARG_JOB_DONE when Send2 ends.
    /// </summary>
    public const int DATE = 50000;
    public const int ARG = 90001;
    public const int PHURCHASE = 80001;

    private const string TIME_URL1 = "https://www.google.com";
    private const string TIME_URL2 = "https://www.baidu.com";

    public System.DateTime SERVER_T { get; set; }

    public System.DateTime CLIENT_T { get; set; }

    public System.DateTime UTC_T { get; set; }

    private System.DateTime m_dtBefore = System.DateTime.Now;
    private System.DateTime dtServerTime = System.DateTime.Now;
    private System.DateTime offFocus = System.DateTime.MinValue;
    private System.DateTime respon_t = System.DateTime.Now;
    private bool bReadyServerTime = false;

    public System.Action onSincBase = null;
    public System.Action onSincAction = null;

    public bool ARG_JOB_DONE = false;

    public CWebManager()
    {
        _instance = this;
    }

    public static CWebManager Instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = Util.MakeGameObject<CWebManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad( this );
    }

    public static WWWForm SetWWWForm(Dictionary<string, string> datas)
    {
        WWWForm form = new WWWForm();
        if( datas != null && datas.Count > 0 )
        {
            foreach( KeyValuePair<string, string> data in datas )
            {
                form.AddField( data.Key, data.Value );
            }
        }

        // 한글처리 utf-8
        form.headers["Accept-Charset"] = "utf-8";
        // ie캐쉬주석
        form.headers["Cache-Control"] = "no-cache";

        return form;
    }

    void Update()
    {
        UpdateDate();
    }

    #region CN_NEW

    /// <summary>
    /// Each attempt sends to every URL at once and takes the first finished request, checked in
    /// list order; the callback runs at most once, only after a response passes every check.
    /// </summary>
    public IEnumerator Send2(List<string> url, WWWForm form, System.Action<string> callback, int iProcessNum, int try_cnt = 3)
    {
        if( url == null || url.Count <= 0 )
        {
            yield break;
        }

        if( try_cnt < 1 ) try_cnt = 1;

        // 들어온 url들로 요청을 차례로 보냄.
        for( int tc = 0; tc < try_cnt; ++tc )
        {
            UnityWebRequest[] wwws = new UnityWebRequest[url.Count];
            UnityWebRequest www = null;

            for( int i = 0; i < url.Count; ++i )
            {
                wwws[i] = (form != null) ? UnityWebRequest.Post( url[i], form ) : new UnityWebRequest( url[i] );
                wwws[i].Send();
            }

            bool done = false;
            float timeOver = Time.time + 15f;
            while( !done )
            {
                for( int i = 0; i < url.Count; ++i )
                {
                    if( wwws[i].isDone )
                    {
                        www = wwws[i];
                        done = true;
                        break;
                    }
                }

                if( done )
                {
                    break;
                }

                if( timeOver <= Time.time )
                {
                    break;
                }

                yield return new WaitForSeconds( 0.1f );
            }

            // 종료되었는데 타임오버? 탈출
            if( !done && timeOver <= Time.time )
            {
                break;
            }

            if( www == null )
            {
                continue;
            }

            // isDone is also true for a failed request, so a quick error can win the race and use
            // up an attempt.
            if( !string.IsNullOrEmpty( www.error ) )
            {
                continue;
            }

            Dictionary<string, string> res_headers = www.GetResponseHeaders();
            // An error code other than 00000 or zero data rows counts as failure; a response
            // without these headers passes.
            if( res_headers.ContainsKey( "PDO-ERRORCODE" ) && res_headers["PDO-ERRORCODE"] != "00000" )
            {
                continue;
            }

            if( res_headers.ContainsKey( "PDO-DATAROWS" ) && res_headers["PDO-DATAROWS"] == "0" )
            {
                continue;
            }

            if( callback != null )
            {
                if( iProcessNum == DATE && res_headers.ContainsKey( "DATE" ) )
                {
                    callback( res_headers["DATE"] );
                }
                else if( www.downloadHandler != null )
                {
                    callback( www.downloadHandler.text );
                }
            }

            break;
        }

        // Set after success, failure or timeout alike; an empty URL list returns earlier and
        // leaves it unset.
        if( iProcessNum == ARG )
        {
            ARG_JOB_DONE = true;
        }
    }
    #endregion
    public void TimeServer()
    {
        // Start time for the round-trip correction; the clock is not ready again until a response
        // reaches ResponseTimeServer.
        m_dtBefore = System.DateTime.Now;
        bReadyServerTime = false;
        StartCoroutine( Send2( new List<string>() { TIME_URL1, TIME_URL2 }, null, this.ResponseTimeServer, DATE ) );
    }

    void ResponseTimeServer(string data)
    {
        System.DateTime now = System.DateTime.Now;

        try
        {
            // A Date header has one comma, after the weekday; joining the halves drops it before
            // the invariant-culture parse. With no comma the old time is kept, yet the clock is
            // still marked ready.
            string[] _stemp = data.Split( ',' );

            if( _stemp.Length > 1 )
            {
                string stemp = _stemp[0] + _stemp[1];

                // A request started 0.4 s before this callback moves the parsed time 0.4 s
                // forward.
                System.DateTime dt2 = System.DateTime.Parse( stemp, System.Globalization.CultureInfo.InvariantCulture );

                // 받아온 서버 타임에 걸렸던 시간만큼 더해준다.
                dtServerTime = dt2.AddTicks( now.Ticks - m_dtBefore.Ticks );
            }
        }
        catch
        {
            dtServerTime = System.DateTime.Now;
        }

        offFocus = System.DateTime.MinValue;
        bReadyServerTime = true;
        // New base for GetServerTime; the properties are refreshed before onSincBase and then
        // onSincAction run.
        respon_t = System.DateTime.Now;

        UpdateDate();

        if( onSincBase != null )
        {
            onSincBase();
        }

        if( onSincAction != null )
        {
            onSincAction();
        }
    }

    public System.DateTime GetServerTime()
    {
        // Before any sync both fields hold the construction time, so this returns about the local
        // clock.
        return dtServerTime.AddSeconds( (float)( System.DateTime.Now - respon_t ).TotalSeconds );
    }

    public void Pause(bool pause)
    {
        if( pause )
        {
            offFocus = System.DateTime.Now;
        }
        else
        {
            if( offFocus != System.DateTime.MinValue )
            {
                offFocus = System.DateTime.MinValue;
            }

            UpdateDate();

            // A resync starts only if the last one completed, and CompleteLoad reads false until
            // it answers.
            if( bReadyServerTime )
            {
                TimeServer();
            }
        }
    }

    public System.DateTime GetLocalTime()
    {
        return GetServerTime().ToLocalTime();
    }

    public int GetClientDateKey(int day = 0)
    {
        // yyyyMMdd yields an eight-digit number that sorts chronologically; day shifts by whole
        // days, negative for the past.
        return int.Parse( CLIENT_T.AddDays( day ).ToString( "yyyyMMdd" ) );
    }

    public bool CompleteLoad()
    {
        return bReadyServerTime;
    }

    public void UpdateDate()
    {
        SERVER_T = GetServerTime();
        UTC_T = SERVER_T.ToUniversalTime();
        CLIENT_T = SERVER_T.ToLocalTime();
    }
}
