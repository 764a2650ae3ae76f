/*
 * Stores values as strings in local storage, session storage and cookies, and turns them back into
 * values on read. StringPackage writes an object as "@@object@@" plus its JSON, with class marks
 * when asked, and any other value as its string form. StringValue reverses this, returning
 * booleans, null and undefined from their text and parsing objects. Cookies use the same packing,
 * escaped, and by default keep for twelve months under the path "/".
 */
using System;
using System.Html;
using System.Runtime.CompilerServices;
using System.Serialization;

namespace ZendeNex
{
    public static class Storage
    {
        [AlternateSignature]
        public static extern void SetLocal(string n, object v);
        
        public static void SetLocal(string n, object v, bool serializeClasses)
        {
            DbPackage(n, v, Window.LocalStorage, serializeClasses);
        }

        [AlternateSignature]
        public static extern void DefaultLocal(string n, object v);
        
        public static void DefaultLocal(string n, object v, bool serializeClasses)
        {
            // A missing item reads back as undefined, so v is written only then. A stored false is
            // kept, but a stored "null" reads as null and is overwritten.
            if (GetLocal(n) == null)
                DbPackage(n, v, Window.LocalStorage, serializeClasses);
            
        }

        [AlternateSignature]
        public static extern void SetSession(string n, object v);

        public static void SetSession(string n, object v, bool serializeClasses)
        {
            DbPackage(n, v, Window.SessionStorage, serializeClasses);
        }

        [AlternateSignature]
        public static extern object GetLocal(string n);

        public static object GetLocal(string n, bool unserializeClasses)
        {
            return DbUnpackage(n, Window.LocalStorage, unserializeClasses);
        }

        [AlternateSignature]
        public static extern object GetSession(string n);

        public static object GetSession(string n, bool unserializeClasses)
        {
            return DbUnpackage(n, Window.SessionStorage, unserializeClasses);
        }

        [AlternateSignature]
        public static extern void SetCookie(string n, object v);

        [AlternateSignature]
        public static extern void RemoveCookie(string cname);

        public static void RemoveLocal(string n)
        {
            try {
                // If removing throws, the item is blanked instead, and it then reads back as an
                // empty string.
                Window.LocalStorage.RemoveItem(n);
            }
            catch (Exception ) {
                Window.LocalStorage[n] = "";
            }
        }

        public static void RemoveSession(string n)
        {
            try {
                Window.SessionStorage.RemoveItem(n);
            }
            catch (Exception ) {
                Window.SessionStorage[n] = "";
            }
        }

        public static bool CompareObjects(object a, object b)
        {
            // Compares by JSON text, so key order matters and functions are ignored. Null or
            // undefined on either side gives false, even when both sides are null.
            if (Script.IsNullOrUndefined(a) || Script.IsNullOrUndefined(b))
                return false;
            return Json.Stringify(a) == Json.Stringify(b);
        }

        private static void DbPackage(string n, object v, System.Html.Data.Storage store, bool serializeClasses)
        {
            store.SetItem(n, StringPackage(v, serializeClasses));
        }

        private static object DbUnpackage(string n, System.Html.Data.Storage store, bool unserializeClasses)
        {
            string sv = (string)store.GetItem(n);
            // A missing key gives undefined rather than null, which lets callers tell it from a
            // stored "null".
            if (Script.IsNull(sv))
                return Script.Literal("undefined");
            return StringValue(sv, unserializeClasses);
        }

        public static string StringPackage(object v, bool serializeClasses)
        {
            // For example, {a:1} is stored as "@@object@@{"a":1}" and true as "true", while null
            // and undefined both become "". Arrays also count as objects here, and FnStringify
            // stores functions as their source text.
            return Type.GetScriptType(v) == "object" ? "@@object@@" + (serializeClasses ? Rx.PublicStringify(v) : Rx.FnStringify(v)) : (v ?? "").ToString();
        }

        public static object StringValue(string v, bool unserializeClasses)
        {
            if (((RegularExpression)Script.Literal("/^@@object@@|^\\{.*\\}$/")).Test(v)) {
                // Text taken as an object is either the 10-character "@@object@@" prefix plus
                // JSON, or bare JSON in braces read from index 0.
                var start = v.Substr(0, 1) == "{" ? 0 : 10;
                try {
                    // A parse failure is reported and gives undefined.
                    return unserializeClasses ? Rx.ReClass(Json.Parse(v.Substr(start))) : Json.Parse(v.Substr(start));
                }
                catch (Exception ex) {
                    Inform.Error("Syntax error parsing stored object: " + ex);
                }
                return Script.Literal("undefined");
            }
            // Only "true", "false", "null" and "undefined" turn back into those values. Any other
            // text, numbers included, stays a string, so a stored 5 reads back as "5".
            switch (v) {
                case "true":
                    return true;

                case "false":
                    return false;

                case "null":
                    return null;

                case "undefined":
                    return Script.Literal("undefined");
            }
            return v;
        }

        public static object UnescapedValue(string v)
        {
            return StringValue(v.Unescape(), false);
        }

        public static string EscapedValue(object v)
        {
            return StringPackage(v, false).Escape();
        }

        public static void SetCookie(string n, object v, string path, string domain)
        {
            Date d = new Date();
            // Expiry is twelve months ahead; Date carries months past December into the next year.
            d.SetMonth(d.GetMonth() + 12);
            path = path ?? "/";
            // The value is packed and escaped so that ;, = and spaces in it cannot break the
            // cookie string.
            Document.Cookie = n + "=" + EscapedValue(v) + ";expires=" + d + (domain != null ? ";domain=" + domain : "") + ";path=" + path;
        }

        public static object GetCookie(string cName)
        {
            string allcookies = Document.Cookie;
            // The search with a leading space finds the name after a "; " separator. The unspaced
            // form catches the first cookie, so it counts only at index 0. Both include the '=', so
            // a cookie whose name starts or ends with cName is not taken for it.
            int cstrt = allcookies.IndexOf(" " + cName + '=');
            if (cstrt == -1)
                cstrt = allcookies.IndexOf(cName + '=') == 0 ? 0 : -1;

            if (cstrt != -1) {
                // Moves past the '=' to the first character of the value. The value ends at the
                // next ';' or at the end of the string, and Substring here takes a start and an
                // end index.
                cstrt = allcookies.IndexOf('=', cstrt) + 1;
                int cend = allcookies.IndexOf(';', cstrt);
                if (cend == -1)
                    cend = allcookies.Length;
                return UnescapedValue(allcookies.Substring(cstrt, cend));
            }
            return null;
        }

        public static void RemoveCookie(string cName, string path, string domain)
        {
            path = path ?? "/";
            // Deletes the cookie by writing an empty value with an expiry in the past. Path and
            // domain must match those used when it was set, or the browser keeps it.
            Document.Cookie = cName + "=;path=" + path +  (domain != null ? ";domain=" + domain : "") + ";expires=Thu, 01 Jan 1970 00:00:01 GMT";
        }
    }
}
