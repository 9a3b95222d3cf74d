/*
 * Wraps one HTTP request behind a single interface. It chooses once per process between
 * HTTP.Request and UnityEngine.WWW, using the useNewWWW config flag read in the static
 * constructor. The factory methods start a GET or a POST immediately; callers then poll isDone and
 * progress, read bytes or error, and finally call Dispose. In the HTTP.Request mode, bytes throws
 * a UnityException until a response exists, and error does too unless a stored exception is found
 * first.
 */
using System.Collections.Generic;

public abstract class AbstractWWWAdapter {
    public abstract void Dispose();
    public abstract bool isDone {
        get;
    }
    
    public abstract float progress {
        get;
    }

    public abstract byte[] bytes {
        get;
    }

    public abstract string error {
        get;
    }
}

public sealed class WWWAdapter: AbstractWWWAdapter {
    /// <summary>
    /// Read once for the whole process; a missing key or a value that is not a bool makes the
    /// static constructor throw.
    /// </summary>
    private static bool useNewWWW;

    static WWWAdapter() {
        Dictionary<string, object> cfg = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
        useNewWWW = (bool)cfg["useNewWWW"];
    }

    //==========================================================================
    private HTTP.Request httpReq;
    private UnityEngine.WWW www;

    /// <summary>
    /// Only the backing object for the chosen mode is created, so every member must branch on
    /// useNewWWW the same way.
    /// </summary>
    private WWWAdapter(string url) {
        if (useNewWWW) {
            httpReq = new HTTP.Request("get", url);
            httpReq.Send(null);
        }
        else {
            www = new UnityEngine.WWW(url);
        }
    }

    private WWWAdapter(string url, byte[] bytes, Dictionary<string, string> headers) {
        if (useNewWWW) {
            httpReq = new HTTP.Request(url, bytes, headers);
            httpReq.Send(null);
        }
        else {
            www = new UnityEngine.WWW(url, bytes, headers);
        }
    }

    //==========================================================================

    public static AbstractWWWAdapter WWWGet(string url) {
        return new WWWAdapter(url);
    }

    public static AbstractWWWAdapter WWWPost(string url, byte[] bytes, Dictionary<string, string> headers) {
        return new WWWAdapter(url, bytes, headers);
    }

    //==========================================================================

    public override void Dispose() {
        // Releases whichever backing object the constructor created.
        if (!useNewWWW) {
            www.Dispose();
        }
        else {
            httpReq.Close();
        }
    }

    public override bool isDone {
        get {
            return useNewWWW ? httpReq.isDone : www.isDone;
        }
    }

    public override float progress {
        get {
            return useNewWWW ? httpReq.progress : www.progress;
        }
    }

    public override byte[] bytes {
        get {
            if (useNewWWW) {
                if (httpReq.response == null) {
                    throw new UnityEngine.UnityException("httpReq isn't done.");
                }
                else {
                    return httpReq.response.bytes;
                }
            }
            else {
                return www.bytes;
            }
        }
    }

    /// <summary>
    /// A stored exception wins. Otherwise any 2xx status counts as success and returns null, and
    /// any other status is returned as its number in text, for example 404 gives "404".
    /// </summary>
    public override string error {
        get {
            if (useNewWWW) {
                if (httpReq.exception != null) {
                    return httpReq.exception.Message;
                }
                else {
                    if (httpReq.response == null) {
                        throw new UnityEngine.UnityException("httpReq isn't done.");
                    }
                    else {
                        int status = httpReq.response.status;
                        if (200 <= status && status <= 299) {
                            return null;
                        }
                        else {
                            return status.ToString();
                        }
                    }
                }
            }
            else {
                return www.error;
            }
        }
    }
}
