namespace GalveLia.Play {

    /// <summary>
    /// Type of a story variable, and of a value met while calculating an expression.
    /// </summary>
    public enum VariableType {
        Boolean,
        Numeric,
        String,
        Enum
    }
}
