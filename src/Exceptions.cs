/*
 * Builds, reports and records errors for the script. Error wraps a type and message in an
 * Exception, tags it as logged, passes the text to Inform.RawError and appends an entry to a list
 * kept in local storage by SaveLog. LogException reports an exception only if it has no logged
 * tag, whether set by Error or by an earlier call. A stored flag can drop into the debugger before
 * each report, and Snsb.Halt makes LogException and SaveLog return without doing anything. LogData
 * gives the shape of each stored entry.
 */
using System;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;
using jQueryApi;

namespace ZendeNex
{
    public abstract class PingItems
    {
        public const string Error = "Error";

        protected PingItems()
        {
        }
    }

    [IgnoreNamespace]
    public static class LocalExceptions
    {
        public const string NullReference = "Null Reference";
        public const string NotImplementedExceptionString = "Not Implimented";
        public const string ErrorLogName = "Error";
        public const string RecordNotExists = "Record doesn't exist";
        public const string AjaxLoadError = "Ajax Load Error";
        public const string SendMailError = "Send Mail Error";
        
        /// <summary>
        /// Stored flag that makes Error and LogException hit a debugger statement. The static
        /// constructor writes false only if nothing is stored yet, so a value set by hand survives
        /// reloads.
        /// </summary>
        private const string StopOnErrorKey = "@StopOnError";

        static LocalExceptions()
        {
            Storage.DefaultLocal(StopOnErrorKey, false);
        }
        
        public static object NullReferenceException
        {
            get { throw new Exception(NullReference); }
        }

        public static Exception NotImplementedException()
        {
            return new Exception(NotImplementedExceptionString);
        }

        public static string Format(string ex, string msg)
        {
            return ex + " : " + msg;
        }

        public static string Fn(object args)
        {
            // Reads the name of the function that owns the given arguments object through callee,
            // and falls back to "unknown" when no name comes back.
            return (string)Script.Literal("{0}.callee.name", args) ?? "unknown";
        }

        public static Exception Error(string exType, string msg, object fnArgs)
        {
            if ((bool)Storage.GetLocal(StopOnErrorKey)) Script.Literal("debugger");

            string afn = "";
            // fnArgs may be a function name as a string or a function's arguments object, and
            // either way the name goes in front of the message as "name() ". A null object or any
            // other type adds nothing.
            if (Type.GetScriptType(fnArgs) == "string")
                afn = (fnArgs ?? "anonymous") + "() ";
            else if (Type.GetScriptType(fnArgs) == "object")
                afn = fnArgs == null ? "" : ((string)Script.Literal("{0}.callee.name", fnArgs) ?? "anonymous") + "() ";

            string stk = "";
            // LogException checks both the " (LOGGED=true)" marker in the message and the mylogged
            // field set below, so an exception made here is not reported a second time.
            Exception aex = new Exception(exType + ": " + msg + " (LOGGED=true)");
            msg = afn + aex + (!String.IsNullOrEmpty(stk) ? "\n" + stk : "");
            Type.SetField(aex, "mylogged", true);
            Inform.RawError(msg);
            SaveLog(ErrorLogName, msg);
            
            return aex;
        }

        public static Exception AjaxError(string exname, string msg, jQueryXmlHttpRequest request, string verboseMsg, object fnArgs)
        {
            // The verbose text is added on its own line only when it says more than the generic
            // "error" or the status text. For example, status 404 "Not Found" with verbose "Not
            // Found" gives just "msg: (404) Not Found".
            if (verboseMsg != "error" && verboseMsg != request.StatusText)
                return Error(exname, String.Format("{0}: ({1}) {2}\n{3}", msg, request.Status, request.StatusText, verboseMsg), fnArgs);
            return Error(exname, String.Format("{0}: ({1}) {2}", msg, request.Status, request.StatusText), fnArgs);
        }

        public static void LogException(Exception ex, string msg)
        {
            if (Snsb.Halt)
                return;
            if ((bool)Storage.GetLocal(StopOnErrorKey)) Script.Literal("debugger");
            if ((bool)Type.GetField(ex, "mylogged") || ex.Message.IndexOf(" (LOGGED=true)") > -1)
                return;
            try {
                // The exception text is appended only if the caller's message does not already
                // contain it. The message is then rewritten with the marker, so later checks see
                // it as logged. Any failure here is swallowed.
                if (msg.IndexOf(ex.ToString()) == -1)
                    msg += " : " + ex;
                Inform.Error(msg);
                Type.SetField(ex, "mylogged", true);
                msg += " (LOGGED=true)";
                Type.SetField(ex, "message", msg);
            }
            catch {
                return;
            }
        }

        [PreserveName]
        [PreserveCase]
        public static void SaveLog(string log, string msg)
        {
            if (Snsb.Halt)
                return;
            Date d = new Date();
            LogData t = (LogData)(object)new Dictionary(
                "t", d.GetTime(), 
                "d", d.ToDateString() + d.Format(" hh:mm tt zzz"), 
                "i", Snsb.MasterId, 
                "e", "", 
                "u", Window.Location.Href, 
                "m", msg, 
                "b", Window.Navigator.UserAgent
            );
            // Each log name has its own storage key, so "Error" is kept under "Error-Log". The
            // whole list is read, added to and written back, which makes it grow by one entry per
            // call.
            log += "-Log";
            List<LogData> l = (List<LogData>)Storage.GetLocal(log) ?? new List<LogData>();
            l.Add(t);
            Storage.SetLocal(log, l);
        }
    }

    /// <summary>
    /// Shape of one SaveLog entry: t is the time in ms, d a readable date with zone, i the
    /// MasterId, e left empty, u the page URL, m the message and b the user agent.
    /// </summary>
    public abstract class LogData
    {
        protected LogData()
        {
        }

        public string b; // BrowserSpec,
        public string d; // Datestring,
        public string e;
        public string i; // Client Info,
        public string m; // Detail of event from code
        public int t; // now.getTime(),
        public string u; // Url
    }
}
