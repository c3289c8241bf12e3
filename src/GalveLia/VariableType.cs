namespace GalveLia {

    /// <summary>
    /// Type of a story variable, and of a value met while calculating an expression. In GalveLia,
    /// not GalveLia.Play: DebugCanvas names it with only GalveLia imported.
    /// </summary>
    public enum VariableType {
        Boolean,
        Numeric,
        String,
        Enum
    }
}
