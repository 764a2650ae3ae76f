// Stand-in for Script#'s browser and JSON API: declarations of only the members that src uses.
using System.Runtime.CompilerServices;

namespace System.Html
{
    [ScriptName("window")]
    public static class Window
    {
        public static extern Data.Storage LocalStorage { get; }
        public static extern Data.Storage SessionStorage { get; }
        public static extern Location Location { get; }
        public static extern Navigator Navigator { get; }
        public static extern int SetTimeout(Action fn, int ms);
    }

    [ScriptName("document")]
    public static class Document
    {
        public static extern string Cookie { get; set; }
    }

    public sealed class Location { public extern string Href { get; } }
    public sealed class Navigator { public extern string UserAgent { get; } }
}

namespace System.Html.Data
{
    public sealed class Storage
    {
        public extern object this[string key] { get; set; }
        public extern object GetItem(string key);
        public extern void SetItem(string key, string value);
        public extern void RemoveItem(string key);
    }
}

namespace System.Serialization
{
    public delegate object JsonStringifyCallback(string name, object value);

    [ScriptName("JSON")]
    public static class Json
    {
        public static extern object Parse(string json);
        public static extern string Stringify(object o);
        public static extern string Stringify(object o, JsonStringifyCallback replacer);
        public static extern string Stringify(object o, JsonStringifyCallback replacer, string indent);
    }
}
