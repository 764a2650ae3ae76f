/*
 * Turns objects into JSON and back while keeping their classes. PublicStringify marks each nested
 * object with its type name in a __classname__ field, stringifies it without members that start
 * with _ or $ or hold functions, and then strips the marks again. PublicParse parses the text, and
 * ReClass rebuilds each marked object by constructing its named class and copying the data in. The
 * class also holds JSON helpers and shared regular expressions.
 */
using System;
using System.Html;
using System.Runtime.CompilerServices;
using System.Serialization;
using jQueryApi;

namespace ZendeNex
{
    [IgnoreNamespace]
    public static class Rx
    {
        public const string Placeholder = "<b>&nbsp;</b>";

        [AlternateSignature]
        public static extern string PrettyJson(object jo);
        public static string PrettyJson(object jo, string indent)
        {
            try {
                // The replacer passes every value through unchanged, and indent defaults to a tab.
                // If stringify fails, the message becomes a warning and an empty string is
                // returned.
                JsonStringifyCallback replacer = delegate(string n, object o) { return o; };
                return Json.Stringify(jo, replacer, indent ?? "\t");
            }
            catch (Exception ex) {
                Inform.Warn(ex.Message);
            }
            return "";
        }

        public static object FnStringify(object item)
        {
            return Json.Stringify(item, delegate(string n, object v) {
                return Type.GetScriptType(v) == "function" ? v.ToString() : v;
            });
        }
        public static object ReCast(object _class, Type tp)
        {
            // Builds a fresh instance of tp by evaluating its constructor by name, then copies the
            // fields of _class onto it, so the result carries the methods of tp's prototype.
            return jQuery.Extend(Script.Eval("new " + tp.FullName + "()"), _class);
        }

        public static object ReClass(object _class)
        {
            if (_class == null || Type.GetScriptType(_class) != "object")
                return _class;

            // Children are rebuilt first, depth-first, so a parent's copy already holds class
            // instances. Members whose names start with _ or $ are left as they are.
            Script.Literal("for (var n in {0}) {{if (n.charAt(0) !== '_' && n.charAt(0) !== '$' && typeof({0}[n]) === 'object') {0}[n] = Rx.reClass({0}[n]);}}", _class);
            try {
                object result;
                if ((bool)Script.Literal("{0}.__classname__", _class)) {
                    string cn = (string)Script.Literal("{0}.__classname__", _class);
                    // The name must be a dotted identifier path that matches ClassNameRx before it
                    // goes into eval. Otherwise the catch warns and the plain object is returned.
                    if (Type.GetScriptType(cn) != "string" || !ClassNameRx.Test(cn))
                        throw new Exception("Invalid class name");
                    result = Script.Eval("new " + cn + "()");
                    result = jQuery.Extend(result, _class);
                    Type.DeleteField(result, "__classname__");
                }
                else
                    result = _class;
                return result;
            }
            catch {
                if ((bool)Script.Literal("{0}.__classname__", _class))
                    Inform.Warn("Unable to reconstruct {0} class", Script.Literal("{0}.__classname__", _class));
            }
            return _class;
        }

        public static void TypeClass(object _class)
        {
            if (_class == null || Type.GetScriptType(_class) != "object")
                return;

            string cn = _class.GetType().FullName;
            // Plain objects report "Object" and get no mark, so ReClass leaves them as plain
            // objects.
            if (cn != "Object")
                Script.Literal("{0}.__classname__ = {1}", _class, cn);

            Script.Literal("for (var n in {0}) {{if (n.charAt(0) !== '_' && n.charAt(0) !== '$' && typeof({0}[n]) === 'object') Rx.typeClass({0}[n]);}}", _class);
        }

        public static void TypeClean(object _class)
        {
            if (_class == null || Type.GetScriptType(_class) != "object")
                return;

            Type.DeleteField(_class, "__classname__");
            Script.Literal("for (var n in {0}) {{if (n.charAt(0) !== '_' && n.charAt(0) !== '$' && typeof({0}[n]) === 'object') Rx.typeClean({0}[n]);}}", _class);
        }

        public static string PublicStringify(object _class)
        {
            TypeClass(_class);
            string result = Json.Stringify(_class, delegate(string n, object v) {
                // Drops members that start with _ or $ and any functions, but lets __classname__
                // through so PublicParse can restore the class.
                return (n.CharAt(0) == '_' && n != "__classname__")
                || n.CharAt(0) == '$'
                || Type.GetScriptType(v) == "function"
                ? Script.Literal("undefined")
                : v;
            }
            );
            // The marks are removed afterwards so the caller's object ends as it began.
            TypeClean(_class);
            return result;
        }

        public static object PublicParse(string json)
        {
            return ReClass(Json.Parse(json));
        }

        private static readonly RegularExpression ClassNameRx = (RegularExpression)Script.Literal(@"/^[A-Za-z_$][\w$]*(?:\.[A-Za-z_$][\w$]*)*$/");

        /// <summary>
        /// Matches text that ends in whitespace after a run of non-space characters, so "word "
        /// matches but "   " does not.
        /// </summary>
        public static readonly RegularExpression HasEndSpace = new RegularExpression(@"[^\s]+\s+$");
        public static readonly RegularExpression WhiteSpace = new RegularExpression(@"\s+");
        public static readonly RegularExpression CssFilter = new RegularExpression(@"(px|pt|em)$");

        public static readonly RegularExpression EmailFilter = (RegularExpression)Script.Literal("/^[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,4}$/i");

    }
}
