// Stand-in for Script#'s mscorlib: declarations of only the members that src uses, plus the few that
// Roslyn needs to compile (IntPtr, ParamArrayAttribute, DefaultMemberAttribute). [ScriptName] gives
// a member's script name, [ScriptAlias] the script that a use becomes ({0} the instance or first
// argument); nothing here is emitted.
using System.Runtime.CompilerServices;

namespace System
{
    public class Object
    {
        public extern virtual string ToString();
        [ScriptAlias("{0}.constructor")] public extern Type GetType();
    }
    public abstract class ValueType { }
    public struct Void { }
    public struct IntPtr { }
    public struct Boolean { }
    public struct Char { }
    public struct Double { }
    public struct Int32 { public extern string ToString(int radix); }
    public abstract class Array { }
    public class Attribute { }
    public sealed class ParamArrayAttribute : Attribute { }
    public abstract class Delegate { }
    public abstract class MulticastDelegate : Delegate { }
    public delegate void Action();
    public delegate void Action<T>(T arg);
    public delegate TResult Func<TResult>();
    public delegate string StringReplaceCallback(string match);

    public sealed class String
    {
        public extern int Length { get; }
        public extern char CharAt(int index);
        public extern int IndexOf(string s);
        public extern int IndexOf(char c, int start);
        public extern string Substr(int start);
        public extern string Substr(int start, int length);
        public extern string Substring(int start, int end);
        public extern string ToUpperCase();
        [ScriptName("replace")] public extern string ReplaceRegex(RegularExpression re, string with);
        [ScriptName("replace")] public extern string ReplaceRegex(RegularExpression re, StringReplaceCallback fn);
        [ScriptAlias("escape({0})")] public extern string Escape();
        [ScriptAlias("unescape({0})")] public extern string Unescape();
        [ScriptAlias("ss.format")] public static extern string Format(string format, params object[] values);
        [ScriptAlias("!{0}")] public static extern bool IsNullOrEmpty(string s);
    }

    [ScriptName("Error")]
    public class Exception
    {
        public extern Exception(string message);
        public extern string Message { get; }
    }

    public sealed class Type
    {
        [ScriptAlias("ss.typeName({0})")] public extern string FullName { get; }
        [ScriptAlias("typeof({0})")] public static extern string GetScriptType(object o);
        [ScriptAlias("delete {0}[{1}]")] public static extern void DeleteField(object o, string name);
        [ScriptAlias("{0}[{1}]")] public static extern object GetField(object o, string name);
        [ScriptAlias("{0}[{1}] = {2}")] public static extern void SetField(object o, string name, object value);
    }

    public static class Math
    {
        public static extern double Random();
        public static extern double Floor(double d);
    }

    public sealed class Date
    {
        public extern Date();
        [ScriptAlias("new Date()")] public static extern Date Now { get; }
        public extern int GetTime();
        public extern int GetMonth();
        public extern void SetMonth(int month);
        public extern string ToDateString();
        [ScriptAlias("ss.formatDate({0}, {1})")] public extern string Format(string format);
    }

    [ScriptName("RegExp")]
    public sealed class RegularExpression
    {
        public extern RegularExpression(string pattern);
        public extern RegularExpression(string pattern, string flags);
        public extern bool Test(string s);
    }

    public static class Script
    {
        // Literal is written out by the compiler itself: its text with {n} filled in.
        public static extern object Literal(string script, params object[] args);
        [ScriptAlias("eval")] public static extern object Eval(string s);
        [ScriptAlias("({0} === null)")] public static extern bool IsNull(object o);
        [ScriptAlias("({0} == null)")] public static extern bool IsNullOrUndefined(object o);
    }

    [ScriptName("arguments")]
    public static class Arguments
    {
        public static extern int Length { get; }
    }

    public sealed class Dictionary
    {
        [ScriptAlias("ss.dict")] public extern Dictionary(params object[] nameValuePairs);
        public extern Collections.Generic.DictionaryEnumerator GetEnumerator();
    }
}

namespace System.Collections.Generic
{
    [ScriptName("Array")]
    public sealed class List<T>
    {
        public extern List();
        [ScriptName("length")] public extern int Count { get; }
        [ScriptName("push")] public extern void Add(T item);
    }
    public struct KeyValuePair<TKey, TValue>
    {
        public extern TKey Key { get; }
        public extern TValue Value { get; }
    }
    public sealed class DictionaryEnumerator
    {
        public extern KeyValuePair<string, object> Current { get; }
        public extern bool MoveNext();
    }
}

namespace System.Reflection
{
    /// <summary>
    /// The name is dropped here, while .NET's DefaultMemberAttribute keeps it as MemberName.
    /// </summary>
    public sealed class DefaultMemberAttribute : Attribute { public DefaultMemberAttribute(string name) { } }
}

namespace System.Runtime.CompilerServices
{
    public sealed class IgnoreNamespaceAttribute : Attribute { }
    public sealed class AlternateSignatureAttribute : Attribute { }
    public sealed class PreserveCaseAttribute : Attribute { }
    public sealed class PreserveNameAttribute : Attribute { }
    /// <summary>
    /// This constructor and the next keep nothing, and no property returns the name or alias,
    /// unlike Script#'s attributes. The emitter in Program.cs reads the value from the attribute's
    /// constructor argument instead.
    /// </summary>
    public sealed class ScriptNameAttribute : Attribute { public ScriptNameAttribute(string name) { } }
    public sealed class ScriptAliasAttribute : Attribute { public ScriptAliasAttribute(string alias) { } }
}
