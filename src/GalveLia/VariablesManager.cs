/*
 * Holds the game's named, typed script variables and converts them to and from JSON save data and
 * condition strings. Variable keeps one value behind type-checked accessors, and _numeric holds
 * the selected index for enum variables. VariablesManager keeps a name-to-Variable dictionary that
 * is rebuilt from the declarations in the _variablesStorage text asset on every reset, then
 * overwritten with saved values through SetJsonData. Saved data maps names to plain values, while
 * declarations map names to objects with "type" and "default", plus "values" for enums. Lookups of
 * undeclared names throw KeyNotFoundException.
 */
using GalveLia.Play;
using System;
using UnityEngine;
using System.Collections.Generic;
using PNetJson;
using System.Linq;

namespace GalveLia {

    /// <summary>
    /// A single typed value. Every value accessor throws ConditionException unless _type matches,
    /// so the type must be set before any value is written.
    /// </summary>
    [Serializable]
    public class Variable {
        [SerializeField]
        private VariableType _type;
        /// <summary>
        /// Only the field for the current type is meaningful; the Type setter resets all three.
        /// </summary>
        private bool _boolean;
        /// <summary>
        /// Holds the number for Numeric variables and the index into Flags for Enum variables.
        /// </summary>
        private int _numeric;
        private string _string = string.Empty;
        /// <summary>
        /// Inclusive bounds, checked only by the Numeric setter; with the defaults a Numeric value
        /// must lie in 0..99999.
        /// </summary>
        public int IntMin;
        public int IntMax = 99999;
        public string Name = string.Empty;
        /// <summary>
        /// Allowed names of an Enum variable in index order; FlagId and the stored index are
        /// positions in this list.
        /// </summary>
        public List<string> Flags = new List<string>();

        public Variable() {

        }

        /// <summary>
        /// Sets _type directly, without the reset done by the Type setter; a new object's fields
        /// already hold their defaults.
        /// </summary>
        public Variable(string name, VariableType type) {
            Name = name;
            _type = type;
        }

        /// <summary>
        /// Builds a variable from a declaration object, setting Type first in each branch because
        /// the value accessors check it. For an enum declared with values ["a","b"] and default 1,
        /// Flags gets both names and the selected flag is "b". A numeric default goes through the
        /// range check, so with the default bounds a default of -1 throws. An unrecognised "type"
        /// string leaves the type at its default value and assigns nothing.
        /// </summary>
        public Variable(string name, JSONValue json) {
            Name = name;
            switch (json["type"].Str) {
                case "boolean":
                    Type = VariableType.Boolean;
                    Boolean = json["default"].Boolean;
                    break;
                case "numeric":
                    Type = VariableType.Numeric;
                    // The cast truncates the JSON double toward zero, so 2.9 becomes 2.
                    Numeric = (int)json["default"].Number;
                    break;
                case "string":
                    Type = VariableType.String;
                    String = json["default"].Str;
                    break;
                case "enum":
                    Type = VariableType.Enum;
                    // Flags must be filled before FlagId is set, because that setter checks the
                    // index against Flags.Count.
                    Flags.AddRange(json["values"].Select(v => v.Str));
                    FlagId = (int)json["default"].Number;
                    break;
            }
        }
        public VariableType Type {
            get {
                return _type;
            }
            // Changing the type clears every stored value, so no value survives a type change; an
            // enum's Flags list is kept.
            set {
                _boolean = false;
                _numeric = 0;
                _string = string.Empty;
                _type = value;
            }
        }

        public bool Boolean {
            get {
                if (_type != VariableType.Boolean)
                    throw new ConditionException("variable is not bool");
                return _boolean;
            }
            set {
                if (_type != VariableType.Boolean)
                    throw new ConditionException("variable is not bool");
                _boolean = value;
            }
        }
        public int Numeric {
            get {
                if (_type != VariableType.Numeric)
                    throw new ConditionException("variable is not numeric");
                return _numeric;
            }
            set {
                if (_type != VariableType.Numeric)
                    throw new ConditionException("variable is not numeric");
                // Both bounds are inclusive: with the defaults, 0 and 99999 are accepted, while -1
                // and 100000 throw.
                if (value < IntMin)
                    throw new ConditionException("variable must be greater than " + IntMin);
                if (value > IntMax)
                    throw new ConditionException("variable must be lower than " + IntMax);
                _numeric = value;
            }
        }
        public string String {
            get {
                if (_type != VariableType.String)
                    throw new ConditionException("variable is not string");
                return _string;
            }
            set {
                if (_type != VariableType.String)
                    throw new ConditionException("variable is not string");
                _string = value;
            }
        }

        public string Flag {
            get {
                if (_type != VariableType.Enum)
                    throw new ConditionException("variable is not enum");
                // An empty Flags list reads as an empty string instead of being indexed; otherwise
                // the stored index picks the name.
                return Flags.Count == 0 ? string.Empty : Flags[_numeric];
            }
            set {
                if (_type != VariableType.Enum)
                    throw new ConditionException("variable is not enum");
                // Linear search by exact, case-sensitive name. If a name appears twice, the first
                // match wins; with no match the index is left unchanged before the throw.
                for (int i = 0; i < Flags.Count; i++) {
                    if (Flags[i] == value) {
                        _numeric = i;
                        return;
                    }
                }
                throw new ConditionException(value + " flag is not correct");
            }
        }
        public int FlagId {
            get {
                if (_type != VariableType.Enum)
                    throw new ConditionException("variable is not enum");
                return _numeric;
            }
            set {
                if (_type != VariableType.Enum)
                    throw new ConditionException("variable is not enum");
                // Index 0 is always accepted, and so is any index while Flags is empty; otherwise
                // it must be within 0..Flags.Count-1, so with three flags 3 throws.
                if (value != 0 && Flags.Count != 0 && (value < 0 || value >= Flags.Count))
                    throw new ConditionException(value + " flag is not correct");
                _numeric = value;
            }
        }

        /// <summary>
        /// Converts the token to this variable's own type, with the manager instance as condition
        /// context, and routes it through the matching setter so type and range checks still apply;
        /// enum variables take the token's string and match it against Flags.
        /// </summary>
        internal void SetValue(Token value) {
            switch (this.Type) {
                case VariableType.Boolean:
                    this.Boolean = value.GetBoolean(VariablesManager.Instance);
                    break;
                case VariableType.Numeric:
                    this.Numeric = value.GetNumber(VariablesManager.Instance);
                    break;
                case VariableType.Enum:
                    this.Flag = value.GetString(VariablesManager.Instance);
                    break;
                case VariableType.String:
                    this.String = value.GetString(VariablesManager.Instance);
                    break;
            }
        }
    }

    /// <summary>
    /// Singleton store of all declared variables, offered to conditions through IConditionContext.
    /// </summary>
    public class VariablesManager : BaseManager<VariablesManager>, IConditionContext {

        /// <summary>
        /// Keyed by variable name; each reset replaces it with a new dictionary instead of clearing
        /// it in place.
        /// </summary>
        Dictionary<string, Variable> _variables;

        /// <summary>
        /// Declaration text parsed on every reset; it supplies each variable's type, default and
        /// enum values.
        /// </summary>
        [SerializeField]
        private TextAsset _variablesStorage;

        public IEnumerable<string> Variables {
            get { return _variables.Keys; }
        }

        protected override void Initialize() {
            // Variables are loaded before the base initialization runs.
            Clear();
            base.Initialize();
        }

        /// <summary>
        /// Discards all current values and rebuilds the variables from the declarations; it depends
        /// on Instance already existing.
        /// </summary>
        public static void Clear() {
            Instance._variables = new Dictionary<string, Variable>();
            Instance.SetJsonData(JSONValue.Parse(Instance._variablesStorage.text), false);
        }

        /// <summary>
        /// With withDrop true, state is first reset to the declared defaults, so names missing from
        /// json keep their defaults. Each json entry then either overwrites a known variable
        /// through its type-checked setter or, for an unknown name, is read as a new declaration
        /// and must be an object with a "type" field. The reset itself passes false, which is how
        /// declarations are loaded into the empty dictionary.
        /// </summary>
        public void SetJsonData(JSONValue json, bool withDrop = true) {
            if (withDrop) {
                _variables = new Dictionary<string, Variable>();
                SetJsonData(JSONValue.Parse(_variablesStorage.text), false);
            }

            foreach (var key in json.Obj.Keys) {
                if (_variables.ContainsKey(key)) {
                    switch (_variables[key].Type) {
                        case VariableType.Boolean:
                            _variables[key].Boolean = (bool)json[key];
                            break;
                        case VariableType.Numeric:
                            _variables[key].Numeric = (int)json[key];
                            break;
                        case VariableType.Enum:
                            // Enums are saved and restored by flag name, not by index.
                            _variables[key].Flag = (string)json[key];
                            break;
                        case VariableType.String:
                            _variables[key].String = (string)json[key];
                            break;
                    }
                }
                else
                    _variables.Add(key, new Variable(key, json[key]));
            }
        }

        public JSONValue GetJsonData() {
            // Produces the flat name-to-value form that SetJsonData with withDrop true reads back.
            return new JSONObject(_variables.Select(v => GetVariableJsonData(v)));
        }

        /// <summary>
        /// Converts a list of legacy flag names into current variables. It starts from the declared
        /// defaults and applies each known flag in order, so a later flag overrides an earlier one
        /// on the same variable; unknown flags are ignored. When ep is 1, counters are set to 3 and
        /// 0; for any other ep, the friend and choice variables are set instead. Every touched name
        /// must be declared, or a KeyNotFoundException is thrown.
        /// </summary>
        public JSONValue GetOldJsonData(List<string> oldFlags, int ep) {
            _variables = new Dictionary<string, Variable>();
            SetJsonData(JSONValue.Parse(_variablesStorage.text), false);
            foreach (var flag in oldFlags) {
                switch (flag) {
                    case "mary_sex":
                        SetValue("mary.ep2.sex", true);
                        break;
                    case "route_self":
                        _variables["friend"].Flag = "none";
                        break;
                    case "route_garry_v1":
                        if (ep == 1) {
                            SetValue("garry.counter", 3);
                            SetValue("jenny.counter", 0);
                        }
                        else {
                            _variables["friend"].Flag = "garry";
                            SetValue("garry.ep1.shoot_jerry", false);
                        }
                        break;
                    case "route_garry_v2":
                        if (ep == 1) {
                            SetValue("garry.counter", 3);
                            SetValue("jenny.counter", 0);
                        }
                        else {
                            _variables["friend"].Flag = "garry";
                            SetValue("garry.ep1.shoot_jerry", true);
                        }
                        break;
                    case "route_jenny_v1":
                        if (ep == 1) {
                            SetValue("garry.counter", 0);
                            SetValue("jenny.counter", 3);
                        }
                        else {
                            _variables["friend"].Flag = "jenny";
                            SetValue("jenny.ep1.ask_morgue", false);
                        }
                        break;
                    case "route_jenny_v2":
                        if (ep == 1) {
                            SetValue("garry.counter", 0);
                            SetValue("jenny.counter", 3);
                        }
                        else {
                            _variables["friend"].Flag = "jenny";
                            SetValue("jenny.ep1.ask_morgue", true);
                        }
                        break;
                    case "route_jenny_v3":
                        SetValue("jenny.ep2.romance", true);
                        break;
                    case "jenny_leave":
                        SetValue("jenny.ep2.leave", true);
                        break;
                    case "jenny_stay":
                        SetValue("jenny.ep2.leave", false);
                        break;
                    case "garry_respect":
                        SetValue("garry.ep2.respect", true);
                        break;
                    case "garry_tension":
                        SetValue("garry.ep2.respect", false);
                        break;
                    case "mary_talk_before_church":
                        SetValue("mary.ep2.talk_before_church", true);
                        break;
                    case "ep2_good_enging":
                        SetValue("meriam.ep2.mad", false);
                        break;
                    case "ep2_bad_enging":
                        SetValue("meriam.ep2.mad", true);
                        break;
                }
            }
            // The converted set is kept aside and the live state is reset to defaults again, so
            // this call leaves no converted values in the manager; only the returned JSON carries
            // them.
            var oldVariables = _variables;
            _variables = new Dictionary<string, Variable>();
            SetJsonData(JSONValue.Parse(_variablesStorage.text), false);
            return new JSONObject(oldVariables.Select(v => GetVariableJsonData(v)));
        }

        /// <summary>
        /// Numbers are written as double, the JSON numeric type, and enums as their flag name.
        /// </summary>
        private JOPair GetVariableJsonData(KeyValuePair<string, Variable> va) {
            switch (va.Value.Type) {
                case VariableType.Boolean:
                    return new JOPair(va.Key, va.Value.Boolean);
                case VariableType.Numeric:
                    return new JOPair(va.Key, (double)va.Value.Numeric);
                case VariableType.Enum:
                    return new JOPair(va.Key, va.Value.Flag);
                case VariableType.String:
                    return new JOPair(va.Key, va.Value.String);
                default:
                    return new JOPair(va.Key, "unknown");
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException naming the variable when it is undeclared, like the value
        /// getters below, but accepts every type.
        /// </summary>
        public VariableType GetType(string variable) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            return _variables[variable].Type;
        }

        /// <summary>
        /// There is no existence check here, so an unknown name fails in the dictionary indexer.
        /// The returned sequence is the variable's live Flags list.
        /// </summary>
        public IEnumerable<string> GetEnumValues(string variable) {
            return _variables[variable].Flags;
        }

        /// <summary>
        /// A type mismatch throws InvalidCastException here rather than the ConditionException the
        /// accessor would raise.
        /// </summary>
        public int GetIntValue(string variable) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            var v = _variables[variable];
            if (v.Type != VariableType.Numeric)
                throw new InvalidCastException("variable \"" + variable + "\" must be number");
            return v.Numeric;
        }

        public bool GetBoolValue(string variable) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            var v = _variables[variable];
            if (v.Type != VariableType.Boolean)
                throw new InvalidCastException("variable \"" + variable + "\" must be boolean");
            return v.Boolean;
        }

        public string GetStringValue(string variable) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            var v = _variables[variable];
            if (v.Type != VariableType.String && v.Type != VariableType.Enum)
                throw new InvalidCastException("variable \"" + variable + "\" must be string or enum");
            // Enum variables are returned as their selected flag name.
            return v.Type == VariableType.String ? v.String : v.Flag;
        }

        /// <summary>
        /// Renders any variable type in condition-string form through ConvertToString, so booleans
        /// come out in lower case.
        /// </summary>
        public string GetStringVirtualValue(string variable) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            var v = _variables[variable];
            switch (v.Type) {
                case VariableType.Boolean:
                    return ConvertToString(v.Boolean);
                case VariableType.Enum:
                    return ConvertToString(v.Flag);
                case VariableType.Numeric:
                    return ConvertToString(v.Numeric);
                case VariableType.String:
                    return ConvertToString(v.String);
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Unlike the typed overloads below, this one converts the token to the variable's own
        /// type.
        /// </summary>
        public void SetValue(string variable, Token value) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            _variables[variable].SetValue(value);
        }

        /// <summary>
        /// These overloads do no conversion: the variable must already have the matching type, or
        /// the setter throws ConditionException. The int overload also enforces IntMin and IntMax.
        /// </summary>
        public void SetValue(string variable, string value) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            _variables[variable].String = value;
        }
        public void SetValue(string variable, int value) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            _variables[variable].Numeric = value;
        }
        public void SetValue(string variable, bool value) {
            if (!_variables.ContainsKey(variable))
                throw new KeyNotFoundException("variable \"" + variable + "\" not found");
            _variables[variable].Boolean = value;
        }

        public bool ConvertToBool(int value) {
            return value == 0 ? false : true;
        }

        /// <summary>
        /// Only these four spellings read as false; anything else, including an empty string or
        /// "no", is true.
        /// </summary>
        public bool ConvertToBool(string value) {
            switch (value) {
                case "false":
                case "'false'":
                case "0":
                case "'0'":
                    return false;
                default:
                    return true;
            }
        }

        public int ConvertToInt(bool value) {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Text that is not a boolean literal is parsed as an integer. When
        /// VariableCondition.CheckString accepts the text, its first and last characters are
        /// dropped first. Unparsable text yields 0, because TryParse sets x to 0 on failure.
        /// </summary>
        public int ConvertToInt(string value) {
            switch (value) {
                case "true":
                case "'true'":
                    return 1;
                case "false":
                case "'false'":
                    return 0;
                default:
                    int x = 0;
                    int.TryParse(VariableCondition.CheckString(value) ? value.Substring(1, value.Length - 2) : value, out x);
                    return x;
            }
        }

        public string ConvertToString(int value) {
            return ConvertToString(value.ToString());
        }

        public string ConvertToString(bool value) {
            // bool.ToString gives "True" or "False"; lowering it matches the "true" and "false"
            // literals that ConvertToBool and ConvertToInt recognise.
            return ConvertToString(value.ToString().ToLower());
        }
        public string ConvertToString(string value) {
            // Values that CheckString accepts pass through unchanged; any other value is wrapped
            // in single quotes, so a rejected abc becomes 'abc'.
            return VariableCondition.CheckString(value) ? value : string.Format("'{0}'", value);
        }
    }
}
