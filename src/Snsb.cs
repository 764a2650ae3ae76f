/*
 * Gathers browser helpers shared across the script: ids and GUIDs, swallowing of mouse events,
 * emptiness tests, timed deferral and polling, a switch between two code paths, and a master id
 * kept in a cookie. Halt is a shared flag that LocalExceptions checks before logging. MasterId is
 * read into each saved log entry. The static constructor stores the NextGen flag as false if it is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;
using jQueryApi;

namespace ZendeNex
{
    [IgnoreNamespace]
    public static class Snsb
    {
        public static int SvCnt;
        public static jQueryEvent LastEvent;
        public const string NextGenKey = "@NextGen";
        private const string MasterKeyName = "NsbMasterId";
        private const string AnonKeyName = "NsbAnonymousId";

        private static int _idCnt;
        public static bool Halt;
        private static string _masterId;
        private static string _anonId;
        
        static Snsb()
        {
            Storage.DefaultLocal(NextGenKey, false);
        }

        [AlternateSignature]
        public static extern void Defer(Action fn);

        [AlternateSignature]
        public static extern void WaitOn(Action<jQueryObject> fn, string condition);

        [AlternateSignature]
        public static extern void WaitOn(Action fn, Func<bool> condition);

        [AlternateSignature]
        public static extern void WaitOn(Action fn, Func<bool> condition, int maxWait);

        [AlternateSignature]
        public static extern void WaitOn(Action<jQueryObject> fn, string condition, int maxWait);

        public static string NewId
        {
            // An id joins a random number from 0 to 10000000, the clock in ms and a counter that
            // runs 1 to 100000 and then wraps to 1, so two ids made in the same millisecond still
            // differ in the counter part.
            get { return RandomOf(10000000) + "q" + new Date().GetTime() + "n" + (_idCnt = _idCnt > 99999 ? 1 : _idCnt + 1); }
        }

        public static string NewGuid
        {
            get
            {
                int d = new Date().GetTime();
                return "xxxxxxxx-xxxx-4xxx-yxxx-xxxxxxxxxxxx".ReplaceRegex((RegularExpression)Script.Literal("/[xy]/g"), delegate(string c) {
                    // Each digit mixes the clock value d with a random number, floored to a whole
                    // number so that it stays one hex digit whatever a cast does.
                    int r = (int)Math.Floor(d + Math.Random() * 16) % 16; d = (int)Math.Floor(d / 16);
                    // Using (r & 3 | 8) keeps the 'y' digit in the range 8 to b, which is the RFC
                    // 4122 variant.
                    return (c == "x" ? r : (r & 3 | 8)).ToString(16);
                });
            }
        }

        public static jQueryObject SwallowAllMouseEvents(jQueryObject el)
        {
            // Every handler is bound under the "swallowed" namespace, so all of them can be
            // unbound together. Each one cancels its event and records it in LastEvent.
            return el.Bind("click.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("dblclick.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("mousedown.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("mouseup.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("mouseover.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("mouseenter.swallowed", delegate(jQueryEvent e) { CancelEvent(e); })
            .Bind("mouseleave.swallowed", delegate(jQueryEvent e) { CancelEvent(e); });
        }

        public static void CancelEvent(jQueryEvent e)
        {
            if (e == null) return;
            LastEvent = e;
            // StopImmediatePropagation also blocks other handlers on the same element, which
            // StopPropagation alone would not do.
            e.StopImmediatePropagation();
            e.StopPropagation();
            e.PreventDefault();
        }

        public static bool IsEmpty(object v)
        {
            // Any falsy value (null, undefined, 0, "", false) counts as empty. An array is empty
            // when it has no items, and any other object when it has no enumerable property,
            // because the for-in returns false at the first key. Non-empty strings, nonzero
            // numbers and functions are not empty.
            if (!(bool)v)
                return true;
            if ((bool)Script.Literal("({0}) instanceof Array", v))
                return ((List<object>)v).Count == 0;

            if (Type.GetScriptType(v) == "object") {
                Script.Literal("for (var n in {0}) return false", v);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Math.Random stays below 1, so for example RandomOf(9) gives 0 to 9.
        /// </summary>
        public static int RandomOf(int max)
        {
            // A whole number from 0 to max; Math.Floor does the truncating, whatever a cast does.
            return (int)Math.Floor(Math.Random() * (max + 1));
        }

        public static void Defer(Action fn, int ms)
        {
            // Called with one argument, the timeout is 1 ms. A value of -1 runs fn at once on the
            // caller's stack.
            if (ms == -1) // -1 means do inline!
                fn();
            else
                Window.SetTimeout(fn, Arguments.Length > 1 ? ms : 1);
        }

        /// <summary>
        /// Polls every 13 ms until the condition holds or time runs out, then always calls fn. A
        /// negative maxWait is the absolute deadline that recursive calls pass along; 0 or no maxWait
        /// means 5000 ms.
        /// </summary>
        public static void WaitOn(Action<object> fn, Func<bool> condition, int maxWait)
        {
            bool done;
            object result = null;
            // For example, a call at time T with 2000 sets dt to T + 2000. The retry passes -dt,
            // so the next call keeps the same deadline instead of adding a fresh wait.
            int dt = maxWait < 0 ? -maxWait : Date.Now.GetTime() + (Arguments.Length < 3 || maxWait == 0 ? 5000 : maxWait);
            switch (Type.GetScriptType(condition)) {
                case "function":
                    done = condition();
                    result = done;
                    break;
                default:
                    // A string condition is a jQuery selector, and the wait ends once it matches
                    // at least one element, with fn getting the jQuery object. A function
                    // condition passes its boolean result to fn.
                    result = jQuery.Select((string)(object)condition);
                    done = ((jQueryObject)result).Length > 0;
                    break;
            }
            // fn runs once either way, so a caller must check the result it gets (false or an
            // empty jQuery object) to know whether the wait timed out.
            if (Date.Now.GetTime() <= dt && !done)
                Defer(delegate { WaitOn(fn, condition, -dt); }, 13);
            else
                fn(result);
        }

        public static bool IsjQueryObject(object o)
        {
            return (bool)Script.Literal("{0} instanceof jQuery", o);
        }

        public static object ValueList(Dictionary db)
        {
            List<object> ary = new List<object>();
            foreach (KeyValuePair<string, object> i in db) {
                ary.Add(i.Value);
            }
            return ary;
        }        

        public static void NextGen(Action nextFn, Action nowFn)
        {
            // A NextGen cookie takes precedence over the stored flag. Taking the next path makes
            // it sticky: the cookie is set and the one-shot local flag is removed, so later loads
            // keep running nextFn.
            bool doNext = (bool)(Storage.GetCookie("NextGen") ?? Storage.GetLocal(NextGenKey));
            if (doNext) {
                Storage.SetCookie("NextGen", "true");
                Storage.RemoveLocal(NextGenKey);
                nextFn();
            }
            else if (nowFn != null)
                nowFn();
        }

        [AlternateSignature]
        public static extern void NextGen(Action nextFn);

        [AlternateSignature]
        public static extern void NowGen(Action nextFn);

        /// <summary>
        /// Runs nextFn only; nowFn is not called.
        /// </summary>
        public static void NowGen(Action nextFn, Action nowFn)
        {
            nextFn();
        }

        public static bool IsPxUser
        {
            // True when the master id starts with "PX", and false for an empty id.
            get { return MasterId.Substr(0, 2) == "PX"; }
        }

        public static string MasterId
        {
            // The cookie value is cached after the first read. When no cookie exists the cache
            // stays null, so each get checks the cookie again until one appears.
            get { return _masterId ?? ((_masterId = (string)Storage.GetCookie(MasterKeyName)) ?? ""); }
            set
            {
                _masterId = value;
                // Setting null or empty clears the cookie as well as the cached value.
                if (String.IsNullOrEmpty(value))
                    Storage.RemoveCookie(MasterKeyName);
                else {
                    Storage.SetCookie(MasterKeyName, value);
                }
            }
        }
    }
}
