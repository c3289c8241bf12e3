namespace GalveLia.Play {

    /// <summary>
    /// What an expression is calculated against: the variables by name, and the rules that turn a
    /// value of one type into another.
    /// </summary>
    public interface IConditionContext {
        VariableType GetType(string variable);
        bool GetBoolValue(string variable);
        int GetIntValue(string variable);
        // Also gives an enum variable's flag.
        string GetStringValue(string variable);

        bool ConvertToBool(int value);
        bool ConvertToBool(string value);
        int ConvertToInt(bool value);
        int ConvertToInt(string value);
        // Gives the quoted form, e.g. '3'.
        string ConvertToString(int value);
        string ConvertToString(bool value);
    }
}
