// Stand-in for the Script# compiler. Run from the project folder: compiles Lib/*.cs (the API, as the
// corlib) with src/*.cs as one Roslyn compilation, prints each C# error as file(line,col): message,
// and when there is none writes bin/ZendeNex.js as Script# would for that code. It translates only
// the C# that src uses.
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

var files = Directory.GetFiles("stubs/ScriptSharp/Lib", "*.cs").Concat(Directory.GetFiles("src", "*.cs")).Order(StringComparer.Ordinal);
var trees = files.Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), path: f)).ToList();
var compilation = CSharpCompilation.Create("ZendeNex", trees, null, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
var errors = compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error).ToList();
foreach (var d in errors) {
    var at = d.Location.GetLineSpan();
    Console.Error.WriteLine($"{at.Path}({at.StartLinePosition.Line + 1},{at.StartLinePosition.Character + 1}): {d.GetMessage()}");
}
if (errors.Count > 0)
    return 1;
var emitter = new Emitter();
foreach (var tree in trees.Where(t => t.FilePath.StartsWith("src")))
    emitter.Tree(compilation.GetSemanticModel(tree));
Directory.CreateDirectory("bin");
File.WriteAllText("bin/ZendeNex.js", emitter.Output());
Console.WriteLine("bin/ZendeNex.js written");
return 0;

class Emitter
{
    readonly StringBuilder defs = new(), inits = new();
    readonly SortedSet<string> namespaces = new(StringComparer.Ordinal);
    SemanticModel m;
    static readonly JsonSerializerOptions literal = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public string Output() => "// Written by the Script# stand-in (stubs/ScriptSharp) from src/*.cs; load after jQuery and ss.js.\n"
        + string.Concat(namespaces.Select(n => (n.Contains('.') ? "" : "var ") + n + " = {};\n")) + defs + inits;

    public void Tree(SemanticModel model)
    {
        m = model;
        // Only class declarations are translated, so an enum declared in src writes no script
        // here, where the Script# compiler does emit one.
        foreach (var c in m.SyntaxTree.GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>())
            Class(c);
    }

    // The constructor function, named on the namespace or as a global; static fields and the static
    // constructor go to the end, instance fields into the constructor.
    void Class(ClassDeclarationSyntax c)
    {
        var type = m.GetDeclaredSymbol(c);
        string name = TypeName(type), fields = "";
        if (!Has(type, "IgnoreNamespace"))
            namespaces.Add(type.ContainingNamespace.ToDisplayString());
        foreach (var v in c.Members.OfType<FieldDeclarationSyntax>().Where(f => !f.Modifiers.Any(SyntaxKind.ConstKeyword)).SelectMany(f => f.Declaration.Variables)) {
            var field = (IFieldSymbol)m.GetDeclaredSymbol(v);
            string value = v.Initializer != null ? E(v.Initializer.Value)
                : field.Type.SpecialType == SpecialType.System_Boolean ? "false" : field.Type.IsValueType ? "0" : "null";
            if (field.IsStatic)
                inits.Append($"{name}.{Js(field)} = {value};\n");
            else
                fields += $"this.{Js(field)} = {value}; ";
        }
        var ctors = c.Members.OfType<ConstructorDeclarationSyntax>().ToLookup(k => k.Modifiers.Any(SyntaxKind.StaticKeyword));
        var ctor = ctors[false].FirstOrDefault();
        defs.Append($"{(name.Contains('.') ? "" : "var ")}{name} = function({Params(ctor?.ParameterList)}) {{ {fields}{(ctor == null ? "" : S(ctor.Body))}}};\n{name}.__typeName = '{name}';\n");
        foreach (var cctor in ctors[true])
            inits.Append(S(cctor.Body) + "\n");
        foreach (var md in c.Members.OfType<MethodDeclarationSyntax>().Where(x => x.Body != null))
            Function(name, m.GetDeclaredSymbol(md), "", Params(md.ParameterList), md.Body);
        foreach (var p in c.Members.OfType<PropertyDeclarationSyntax>())
            foreach (var a in p.AccessorList.Accessors) {
                bool get = a.IsKind(SyntaxKind.GetAccessorDeclaration);
                Function(name, m.GetDeclaredSymbol(p), get ? "get_" : "set_", get ? "" : "value", a.Body);
            }
    }

    void Function(string type, ISymbol member, string prefix, string parameters, BlockSyntax body) =>
        defs.Append($"{type}{(member.IsStatic ? "" : ".prototype")}.{prefix}{Js(member)} = function({parameters}) {S(body)};\n");

    /// <summary>
    /// Only the statement kinds below are translated. A for, while or do loop, among others, stops
    /// the run with NotSupportedException, though the Script# compiler translates those. Every
    /// foreach becomes a for-in that yields key and value pairs, so over a List it gives index and
    /// item pairs rather than the plain items Script# gives.
    /// </summary>
    string S(StatementSyntax s) => s switch {
        BlockSyntax b => "{\n" + string.Concat(b.Statements.Select(x => S(x) + "\n")) + "}",
        LocalDeclarationStatementSyntax d => "var " + string.Join(", ", d.Declaration.Variables.Select(v => v.Identifier.Text + (v.Initializer == null ? "" : " = " + E(v.Initializer.Value)))) + ";",
        ExpressionStatementSyntax e => E(e.Expression) + ";",
        IfStatementSyntax i => $"if ({E(i.Condition)}) {S(i.Statement)}" + (i.Else == null ? "" : "\nelse " + S(i.Else.Statement)),
        ReturnStatementSyntax r => "return" + (r.Expression == null ? "" : " " + E(r.Expression)) + ";",
        ThrowStatementSyntax t => $"throw {E(t.Expression)};",
        BreakStatementSyntax => "break;",
        TryStatementSyntax t => "try " + S(t.Block) + string.Concat(t.Catches.Select(k => $" catch ({(k.Declaration?.Identifier.Text is { Length: > 0 } n ? n : "$e")}) {S(k.Block)}")),
        SwitchStatementSyntax w => $"switch ({E(w.Expression)}) {{\n" + string.Concat(w.Sections.SelectMany(x => x.Labels.Select(l => l is CaseSwitchLabelSyntax k ? $"case {E(k.Value)}:\n" : "default:\n")
            .Concat(x.Statements.Select(y => S(y) + "\n")))) + "}",
        // foreach over a Dictionary yields pairs with key and value.
        ForEachStatementSyntax f => $"for (var $k in {E(f.Expression)}) {{\nvar {f.Identifier.Text} = {{ key: $k, value: {E(f.Expression)}[$k] }};\n{S(f.Statement)}\n}}",
        _ => throw new NotSupportedException(s.Kind() + " at " + s.GetLocation().GetLineSpan())
    };

    string E(ExpressionSyntax e)
    {
        switch (e) {
            case LiteralExpressionSyntax l:
                return JsonSerializer.Serialize(l.Token.Value, literal);
            case ParenthesizedExpressionSyntax p:
                return "(" + E(p.Expression) + ")";
            case CastExpressionSyntax c:
                return E(c.Expression); // casts emit nothing
            case ThisExpressionSyntax:
                return "this";
            case PrefixUnaryExpressionSyntax u:
                return u.OperatorToken.Text + E(u.Operand);
            case ConditionalExpressionSyntax q:
                return $"{E(q.Condition)} ? {E(q.WhenTrue)} : {E(q.WhenFalse)}";
            case BinaryExpressionSyntax b:
                string op = b.OperatorToken.Text; // only a comparison with null stays loose
                if (op is "==" or "!=" && !b.Left.IsKind(SyntaxKind.NullLiteralExpression) && !b.Right.IsKind(SyntaxKind.NullLiteralExpression))
                    op += "=";
                return $"{E(b.Left)} {op} {E(b.Right)}";
            case AssignmentExpressionSyntax a:
                return $"{E(a.Left)} {a.OperatorToken.Text} {E(a.Right)}";
            case AnonymousMethodExpressionSyntax f:
                return $"function({Params(f.ParameterList)}) {S(f.Block)}";
            case ElementAccessExpressionSyntax x:
                return $"{E(x.Expression)}[{E(x.ArgumentList.Arguments[0].Expression)}]";
            case ObjectCreationExpressionSyntax n:
                var ctor = (IMethodSymbol)m.GetSymbolInfo(n).Symbol;
                return (Attr(ctor, "ScriptAlias") ?? "new " + TypeName(ctor.ContainingType)) + $"({Args(n.ArgumentList)})";
            case InvocationExpressionSyntax i:
                return Call(i);
            case IdentifierNameSyntax or MemberAccessExpressionSyntax:
                var s = m.GetSymbolInfo(e).Symbol;
                if (s is IFieldSymbol { IsConst: true } k)
                    return JsonSerializer.Serialize(k.ConstantValue, literal); // constants are inlined
                if (s is INamedTypeSymbol t)
                    return TypeName(t);
                if (s is not (IFieldSymbol or IPropertySymbol))
                    return e.ToString();
                string on = Receiver(e, s);
                if (Attr(s, "ScriptAlias") is string alias)
                    return Fill(alias, [on]);
                return on + "." + (s is IPropertySymbol && Own(s) ? "get_" + Js(s) + "()" : Js(s));
        }
        // A postfix i++ or i-- has no case above and ends here with NotSupportedException, though
        // the Script# compiler translates it.
        throw new NotSupportedException(e.Kind() + " at " + e.GetLocation().GetLineSpan());
    }

    string Call(InvocationExpressionSyntax i)
    {
        var s = (IMethodSymbol)m.GetSymbolInfo(i).Symbol;
        var args = i.ArgumentList.Arguments.Select(a => E(a.Expression)).ToList();
        string list = string.Join(", ", args);
        if (s.MethodKind == MethodKind.DelegateInvoke)
            return $"{E(i.Expression)}({list})";
        if (s.ContainingType.Name == "Script" && s.Name == "Literal")
            return Fill((string)m.GetConstantValue(i.ArgumentList.Arguments[0].Expression).Value, args.Skip(1).ToList());
        string on = Receiver(i.Expression, s);
        if (Attr(s, "ScriptAlias") is string alias)
            return alias.Contains('{') ? Fill(alias, s.IsStatic ? args : args.Prepend(on).ToList()) : $"{alias}({list})";
        return $"{on}.{Js(s)}({list})"; // alternate signatures share the name
    }

    string Receiver(ExpressionSyntax e, ISymbol s) =>
        s.IsStatic ? TypeName(s.ContainingType) : e is MemberAccessExpressionSyntax a ? E(a.Expression) : "this";

    string Args(ArgumentListSyntax a) => a == null ? "" : string.Join(", ", a.Arguments.Select(x => E(x.Expression)));

    static string Params(BaseParameterListSyntax p) => p == null ? "" : string.Join(", ", p.Parameters.Select(x => x.Identifier.Text));

    static string Fill(string script, List<string> args) =>
        Regex.Replace(script, @"\{(\d+)\}|\{\{|\}\}", x => x.Value == "{{" ? "{" : x.Value == "}}" ? "}" : args[int.Parse(x.Groups[1].Value)]);

    static bool Own(ISymbol s) => s.Locations.Any(l => l.SourceTree?.FilePath.StartsWith("src") == true);

    static string Attr(ISymbol s, string name) =>
        s.GetAttributes().FirstOrDefault(a => a.AttributeClass.Name == name + "Attribute")?.ConstructorArguments[0].Value as string;

    static bool Has(ISymbol s, string name) => s.GetAttributes().Any(a => a.AttributeClass.Name == name + "Attribute");

    // camelCase unless [ScriptName] or [PreserveCase] says otherwise.
    static string Js(ISymbol s) => Attr(s, "ScriptName") ?? (Has(s, "PreserveCase") ? s.Name : char.ToLowerInvariant(s.Name[0]) + s.Name[1..]);

    static string TypeName(ITypeSymbol t) => !Own(t) ? Attr(t, "ScriptName") ?? t.Name
        : Has(t, "IgnoreNamespace") ? t.Name : t.ContainingNamespace.ToDisplayString() + "." + t.Name;
}
