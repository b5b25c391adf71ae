// Stand-in for the DevExpress WPF library v21.2 (not the real one): the DXBinding markup extension,
// written without prefix in XAML ({DXBinding 'expr', BackExpr='...'}). It binds to the property
// paths the expression names and evaluates the expression over their values. The expressions
// understood are the ones the suite writes: paths (a.b), @v (the target value in BackExpr),
// $prefix:Type.Member (a static/enum value), true/false/null, numbers, 'strings', !, == and !=,
// and/&&, or/||, ?: and parentheses; BackExpr is "path = expr".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "DevExpress.Xpf.DXBinding")]

namespace DevExpress.Xpf.DXBinding
{
    public class DXBindingExtension : MarkupExtension
    {
        public DXBindingExtension() { }
        public DXBindingExtension(string expr) { Expr = expr; }

        public string Expr { get; set; }
        public string BackExpr { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            var paths = new List<string>();
            Func<Dictionary<string, object>, object> expr = new Parser(Expr, resolver, paths).Parse();
            Func<Dictionary<string, object>, object> back = null;
            string backPath = null;
            if (!string.IsNullOrEmpty(BackExpr))
            {
                int eq = BackExpr.IndexOf('=');
                backPath = BackExpr.Substring(0, eq).Trim();
                back = new Parser(BackExpr.Substring(eq + 1), resolver, new List<string>()).Parse();
            }
            var converter = new Converter(paths, expr, back, backPath);
            if (paths.Count == 1)
            {
                var binding = new Binding(paths[0]) { Converter = converter, Mode = back != null ? BindingMode.TwoWay : BindingMode.OneWay };
                return binding.ProvideValue(serviceProvider);
            }
            // With more than one path this stub always makes a one-way MultiBinding, so BackExpr
            // is never applied there and the array ConvertBack below is not reached. DevExpress
            // can also write back through a BackExpr that assigns several paths.
            var multi = new MultiBinding { Converter = converter, Mode = BindingMode.OneWay };
            foreach (string path in paths) multi.Bindings.Add(new Binding(path));
            return multi.ProvideValue(serviceProvider);
        }

        private class Converter : IValueConverter, IMultiValueConverter
        {
            private readonly List<string> m_paths;
            private readonly Func<Dictionary<string, object>, object> m_expr, m_back;
            private readonly string m_backPath;

            public Converter(List<string> paths, Func<Dictionary<string, object>, object> expr, Func<Dictionary<string, object>, object> back, string backPath)
            {
                m_paths = paths; m_expr = expr; m_back = back; m_backPath = backPath;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                var scope = new Dictionary<string, object>();
                for (int i = 0; i < m_paths.Count; i++) scope[m_paths[i]] = values[i];
                return m_expr(scope);
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Convert(new[] { value }, targetType, parameter, culture);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (m_back == null || m_backPath != m_paths[0]) return Binding.DoNothing;
                return m_back(new Dictionary<string, object> { { "@v", value } });
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                return null;
            }
        }

        /// <summary>Recursive-descent parser: each rule returns a function of the path values.</summary>
        private class Parser
        {
            private readonly string m_text;
            private readonly IXamlTypeResolver m_resolver;
            private readonly List<string> m_paths;
            private int m_pos;

            public Parser(string text, IXamlTypeResolver resolver, List<string> paths)
            {
                m_text = text ?? ""; m_resolver = resolver; m_paths = paths;
            }

            public Func<Dictionary<string, object>, object> Parse()
            {
                var result = Ternary();
                SkipSpace();
                if (m_pos < m_text.Length) throw new FormatException("DXBinding: unexpected '" + m_text.Substring(m_pos) + "'");
                return result;
            }

            private Func<Dictionary<string, object>, object> Ternary()
            {
                var cond = Or();
                if (!Accept("?")) return cond;
                var a = Ternary();
                Expect(":");
                var b = Ternary();
                return s => IsTrue(cond(s)) ? a(s) : b(s);
            }

            private Func<Dictionary<string, object>, object> Or()
            {
                var left = And();
                while (Accept("||") || AcceptWord("or"))
                {
                    var l = left; var r = And();
                    left = s => IsTrue(l(s)) || IsTrue(r(s));
                }
                return left;
            }

            private Func<Dictionary<string, object>, object> And()
            {
                var left = Equality();
                while (Accept("&&") || AcceptWord("and"))
                {
                    var l = left; var r = Equality();
                    left = s => IsTrue(l(s)) && IsTrue(r(s));
                }
                return left;
            }

            private Func<Dictionary<string, object>, object> Equality()
            {
                var left = Unary();
                while (true)
                {
                    bool equal;
                    if (Accept("==")) equal = true;
                    else if (Accept("!=")) equal = false;
                    else return left;
                    var l = left; var r = Unary();
                    left = s => AreEqual(l(s), r(s)) == equal;
                }
            }

            private Func<Dictionary<string, object>, object> Unary()
            {
                if (Accept("!")) { var operand = Unary(); return s => !IsTrue(operand(s)); }
                return Primary();
            }

            private Func<Dictionary<string, object>, object> Primary()
            {
                SkipSpace();
                if (Accept("(")) { var inner = Ternary(); Expect(")"); return inner; }
                if (Accept("'"))
                {
                    int end = m_text.IndexOf('\'', m_pos);
                    string literal = m_text.Substring(m_pos, end - m_pos);
                    m_pos = end + 1;
                    return s => literal;
                }
                if (Accept("@v")) return s => s["@v"];
                if (Accept("$"))
                {
                    string name = Word(true);
                    int dot = name.LastIndexOf('.');
                    Type type = m_resolver.Resolve(name.Substring(0, dot));
                    object value = ReadStatic(type, name.Substring(dot + 1));
                    return s => value;
                }
                if (m_pos < m_text.Length && char.IsDigit(m_text[m_pos]))
                {
                    object number = double.Parse(Word(false), CultureInfo.InvariantCulture);
                    return s => number;
                }
                string path = Word(false);
                if (path.Length == 0) throw new FormatException("DXBinding: operand expected in '" + m_text + "'");
                if (path == "true" || path == "false") { bool b = path == "true"; return s => b; }
                if (path == "null") return s => null;
                if (!m_paths.Contains(path)) m_paths.Add(path);
                return s => s.TryGetValue(path, out object v) ? v : null;
            }

            private static object ReadStatic(Type type, string member)
            {
                if (type.IsEnum) return Enum.Parse(type, member);
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
                FieldInfo field = type.GetField(member, flags);
                return field != null ? field.GetValue(null) : type.GetProperty(member, flags).GetValue(null);
            }

            private static bool IsTrue(object value)
            {
                return value is bool b ? b : value != null;
            }

            private static bool AreEqual(object a, object b)
            {
                if (a == null || b == null) return a == b;
                if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible && !a.GetType().IsEnum && !b.GetType().IsEnum)
                    return System.Convert.ToDouble(a, CultureInfo.InvariantCulture) == System.Convert.ToDouble(b, CultureInfo.InvariantCulture);
                return a.Equals(b);
            }

            private string Word(bool withPrefix)
            {
                SkipSpace();
                int start = m_pos;
                while (m_pos < m_text.Length && (char.IsLetterOrDigit(m_text[m_pos]) || m_text[m_pos] == '_' || m_text[m_pos] == '.' || (withPrefix && m_text[m_pos] == ':')))
                    m_pos++;
                return m_text.Substring(start, m_pos - start);
            }

            private bool AcceptWord(string word)
            {
                SkipSpace();
                int end = m_pos + word.Length;
                if (string.CompareOrdinal(m_text, m_pos, word, 0, word.Length) != 0) return false;
                if (end < m_text.Length && (char.IsLetterOrDigit(m_text[end]) || m_text[end] == '_')) return false;
                m_pos = end;
                return true;
            }

            private bool Accept(string token)
            {
                SkipSpace();
                if (string.CompareOrdinal(m_text, m_pos, token, 0, token.Length) != 0) return false;
                m_pos += token.Length;
                return true;
            }

            private void Expect(string token)
            {
                if (!Accept(token)) throw new FormatException("DXBinding: '" + token + "' expected in '" + m_text + "'");
            }

            private void SkipSpace()
            {
                while (m_pos < m_text.Length && char.IsWhiteSpace(m_text[m_pos])) m_pos++;
            }
        }
    }
}
