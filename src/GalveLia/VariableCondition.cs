/*
 * Parse cuts the text into lexemes with Split and builds a tree by recursive descent. ParseLevel
 * takes one precedence level of Levels per call and ParseUnary takes prefix operators, parentheses
 * and operands; both move one shared position through the lexemes. Calculate walks the tree from
 * the root, reading variables and converting values through the given IConditionContext. A tree
 * holds no variable values, so it can be calculated again against any context.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalveLia.Play {

    /// <summary>
    /// A parsed expression over the story variables, e.g. garry.counter >= 3 &amp;&amp; !mary.ep2.sex.
    /// Operands: variable names (letters, digits, '_' and dots), integers, 'quoted' texts, true and
    /// false. Operators from the weakest: ||, &amp;&amp;, == !=, &lt; &gt; &lt;= &gt;=, + -, * /, then the
    /// unary ! and -; parentheses group. Each node is either an operand or an operator with its
    /// operands.
    /// </summary>
    public class VariableCondition {
        /// <summary>
        /// Index 0 binds weakest, and each level's operands are parsed at the next index, so a + b
        /// * c becomes a + (b * c). Operators of one level group from the left: 8 - 3 - 2 gives (8
        /// - 3) - 2 = 3.
        /// </summary>
        private static readonly string[][] Levels = {
            new[] { "||" },
            new[] { "&&" },
            new[] { "==", "!=" },
            new[] { "<", ">", "<=", ">=" },
            new[] { "+", "-" },
            new[] { "*", "/" }
        };
        /// <summary>
        /// Split takes the first entry whose characters match, so each two-character operator comes
        /// before the one-character operator it starts with. Otherwise &lt;= would split into &lt;
        /// and =, and = alone matches no entry.
        /// </summary>
        private static readonly string[] Operators = {
            "&&", "||", "==", "!=", "<=", ">=", "<", ">", "!", "+", "-", "*", "/", "(", ")"
        };

        private readonly string _text;
        private readonly VariableCondition _left;
        private readonly VariableCondition _right;

        private VariableCondition(string text, VariableCondition left = null, VariableCondition right = null) {
            _text = text;
            _left = left;
            _right = right;
        }

        /// <summary>
        /// True for a quoted literal such as 'garry'.
        /// </summary>
        public static bool CheckString(string text) {
            return text != null && text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\''
                && text.IndexOf('\'', 1) == text.Length - 1;
        }

        public static VariableCondition Parse(string text) {
            // Null parses like empty text, which then fails in ParseUnary as an unexpected end.
            var lexemes = Split(text ?? string.Empty);
            int position = 0;
            var condition = ParseLevel(lexemes, ref position, 0);
            // Parsing stops at the first lexeme no level accepts, so text such as a b or (x))
            // leaves lexemes over and is rejected here.
            if (position < lexemes.Count)
                throw new ConditionException("unexpected \"" + lexemes[position] + "\" in \"" + text + "\"");
            return condition;
        }

        public Token Calculate(IConditionContext context) {
            if (_left == null)
                return CalculateOperand(context);
            var left = _left.Calculate(context);
            switch (_text) {
                // The unary and short-circuit operators are settled before the right side is
                // calculated. || skips the right side when the left is true, and && skips it when
                // the left is false, so a variable there is never read. A - with no right child is
                // negation.
                case "!":
                    return new Token(!left.GetBoolean(context));
                case "-" when _right == null:
                    return new Token(-left.GetNumber(context));
                case "||":
                    return new Token(left.GetBoolean(context) || _right.Calculate(context).GetBoolean(context));
                case "&&":
                    return new Token(left.GetBoolean(context) && _right.Calculate(context).GetBoolean(context));
            }
            var right = _right.Calculate(context);
            switch (_text) {
                case "==":
                    return new Token(AreEqual(left, right, context));
                case "!=":
                    return new Token(!AreEqual(left, right, context));
                case "<":
                    return new Token(left.GetNumber(context) < right.GetNumber(context));
                case ">":
                    return new Token(left.GetNumber(context) > right.GetNumber(context));
                case "<=":
                    return new Token(left.GetNumber(context) <= right.GetNumber(context));
                case ">=":
                    return new Token(left.GetNumber(context) >= right.GetNumber(context));
                case "+":
                    return new Token(left.GetNumber(context) + right.GetNumber(context));
                case "-":
                    return new Token(left.GetNumber(context) - right.GetNumber(context));
                case "*":
                    return new Token(left.GetNumber(context) * right.GetNumber(context));
                default:
                    // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives
                    // -3.
                    int divisor = right.GetNumber(context);
                    if (divisor == 0)
                        throw new ConditionException("division by zero");
                    return new Token(left.GetNumber(context) / divisor);
            }
        }

        private Token CalculateOperand(IConditionContext context) {
            // The checks run in this order, so a leading quote makes a text and a leading digit a
            // number, which Split has already kept within int. True and false are keywords and are
            // never read as variable names.
            if (CheckString(_text))
                return new Token(_text.Substring(1, _text.Length - 2));
            if (char.IsAsciiDigit(_text[0]))
                return new Token(int.Parse(_text));
            if (_text == "true" || _text == "false")
                return new Token(_text == "true");
            switch (context.GetType(_text)) {
                case VariableType.Boolean:
                    return new Token(context.GetBoolValue(_text));
                case VariableType.Numeric:
                    return new Token(context.GetIntValue(_text));
                default:
                    return new Token(context.GetStringValue(_text));
            }
        }

        // A boolean side compares as booleans, else a text side as texts, else as numbers.
        private static bool AreEqual(Token left, Token right, IConditionContext context) {
            // For example, counter == '3' with counter numeric compares as texts: the number goes
            // through ConvertToString and loses its quotes, giving 3 on both sides.
            if (left.Type == VariableType.Boolean || right.Type == VariableType.Boolean)
                return left.GetBoolean(context) == right.GetBoolean(context);
            if (left.Type == VariableType.String || right.Type == VariableType.String)
                return left.GetString(context) == right.GetString(context);
            return left.GetNumber(context) == right.GetNumber(context);
        }

        private static VariableCondition ParseLevel(List<string> lexemes, ref int position, int level) {
            if (level == Levels.Length)
                return ParseUnary(lexemes, ref position);
            var left = ParseLevel(lexemes, ref position, level + 1);
            while (position < lexemes.Count && Levels[level].Contains(lexemes[position])) {
                string op = lexemes[position++];
                left = new VariableCondition(op, left, ParseLevel(lexemes, ref position, level + 1));
            }
            return left;
        }

        private static VariableCondition ParseUnary(List<string> lexemes, ref int position) {
            if (position >= lexemes.Count)
                throw new ConditionException("unexpected end of expression");
            string lexeme = lexemes[position++];
            // Prefix operators take only another unary operand, so -a * b is (-a) * b and !a == b
            // is (!a) == b.
            if (lexeme == "!" || lexeme == "-")
                return new VariableCondition(lexeme, ParseUnary(lexemes, ref position));
            if (lexeme == "(") {
                var inner = ParseLevel(lexemes, ref position, 0);
                if (position >= lexemes.Count || lexemes[position] != ")")
                    throw new ConditionException("missing \")\"");
                position++;
                return inner;
            }
            // A lexeme here must be an operand, so an operator such as ) or * in its place is an
            // error.
            if (Operators.Contains(lexeme))
                throw new ConditionException("unexpected \"" + lexeme + "\"");
            return new VariableCondition(lexeme);
        }

        // Cuts the text into operators and operands; a number that does not fit an int is an error.
        private static List<string> Split(string text) {
            var lexemes = new List<string>();
            int i = 0;
            while (i < text.Length) {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c)) {
                    i++;
                    continue;
                }
                if (c == '\'') {
                    // IndexOf gives -1 when no closing quote follows, which makes i zero. A quoted
                    // text thus ends at the next quote and cannot hold one.
                    i = text.IndexOf('\'', i + 1) + 1;
                    if (i == 0)
                        throw new ConditionException("unclosed string in \"" + text + "\"");
                }
                else if (char.IsAsciiDigit(c)) {
                    while (i < text.Length && char.IsAsciiDigit(text[i]))
                        i++;
                    int number;
                    // For example, 3000000000 is over int.MaxValue and fails here rather than
                    // later in int.Parse.
                    if (!int.TryParse(text.Substring(start, i - start), out number))
                        throw new ConditionException("number is too big: " + text.Substring(start, i - start));
                }
                else if (char.IsLetter(c) || c == '_') {
                    // Names may go on with digits, '_' and dots, as in mary.ep2.sex, but cannot
                    // start with a digit.
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                        i++;
                }
                else {
                    // A lone &, | or = matches no entry and is an error.
                    string op = Operators.FirstOrDefault(o => string.CompareOrdinal(text, i, o, 0, o.Length) == 0);
                    if (op == null)
                        throw new ConditionException("unexpected \"" + c + "\" in \"" + text + "\"");
                    i += op.Length;
                }
                lexemes.Add(text.Substring(start, i - start));
            }
            return lexemes;
        }
    }
}
