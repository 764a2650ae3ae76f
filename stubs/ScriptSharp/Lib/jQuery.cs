// Stand-in for Script#'s jQuery API: declarations of only the members that src uses.
using System.Runtime.CompilerServices;

namespace jQueryApi
{
    public delegate void jQueryEventHandler(jQueryEvent e);

    public static class jQuery
    {
        [ScriptAlias("jQuery")] public static extern jQueryObject Select(string selector);
        public static extern object Extend(object target, object source);
        public static extern object Extend(bool deep, object target, object source);
    }

    public sealed class jQueryObject
    {
        public extern int Length { get; }
        public extern jQueryObject Bind(string events, jQueryEventHandler handler);
    }

    public sealed class jQueryEvent
    {
        public extern void PreventDefault();
        public extern void StopPropagation();
        public extern void StopImmediatePropagation();
    }

    public sealed class jQueryXmlHttpRequest
    {
        public extern int Status { get; }
        public extern string StatusText { get; }
    }
}
