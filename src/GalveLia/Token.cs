namespace GalveLia.Play {

    /// <summary>
    /// A calculated value: a boolean, a number or a text (enum flags are texts). Read as another
    /// type, it goes through the context's Convert rules.
    /// </summary>
    public class Token {
        private readonly bool _boolean;
        private readonly int _number;
        private readonly string _string;

        public Token(bool value) {
            Type = VariableType.Boolean;
            _boolean = value;
        }

        public Token(int value) {
            Type = VariableType.Numeric;
            _number = value;
        }

        public Token(string value) {
            Type = VariableType.String;
            _string = value;
        }

        internal VariableType Type { get; private set; }

        public bool GetBoolean(IConditionContext context) {
            switch (Type) {
                case VariableType.Boolean:
                    return _boolean;
                case VariableType.Numeric:
                    return context.ConvertToBool(_number);
                default:
                    return context.ConvertToBool(_string);
            }
        }

        public int GetNumber(IConditionContext context) {
            switch (Type) {
                case VariableType.Boolean:
                    return context.ConvertToInt(_boolean);
                case VariableType.Numeric:
                    return _number;
                default:
                    return context.ConvertToInt(_string);
            }
        }

        /// <summary>
        /// The bare text, without quotes: an enum variable's Flag is set from it.
        /// </summary>
        public string GetString(IConditionContext context) {
            switch (Type) {
                case VariableType.Boolean:
                    return Unquote(context.ConvertToString(_boolean));
                case VariableType.Numeric:
                    return Unquote(context.ConvertToString(_number));
                default:
                    return _string;
            }
        }

        private static string Unquote(string value) {
            return VariableCondition.CheckString(value) ? value.Substring(1, value.Length - 2) : value;
        }
    }
}
