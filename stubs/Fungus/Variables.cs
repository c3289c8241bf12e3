// Stand-in for the Fungus flowchart library's variables: components on the flowchart's GameObject,
// listed in Flowchart.Variables, and BooleanData, a boolean constant or a boolean variable.
using System;
using UnityEngine;

namespace Fungus
{
    public abstract class Variable : MonoBehaviour
    {
        [SerializeField] protected string key = string.Empty;

        public virtual string Key { get { return key; } set { key = value; } }
    }

    public abstract class VariableBase<T> : Variable
    {
        [SerializeField] protected T value;

        public virtual T Value { get { return value; } set { this.value = value; } }
    }

    public class BooleanVariable : VariableBase<bool>
    {
        public virtual bool Evaluate(CompareOperator compareOperator, bool booleanValue)
        {
            return compareOperator == CompareOperator.Equals ? Value == booleanValue : Value != booleanValue;
        }
    }

    public class IntegerVariable : VariableBase<int>
    {
    }

    public class FloatVariable : VariableBase<float>
    {
    }

    public class StringVariable : VariableBase<string>
    {
    }

    [Serializable]
    public struct BooleanData
    {
        [SerializeField] private bool _booleanVal;
        [SerializeField] private BooleanVariable _booleanRef;

        public BooleanData(bool value)
        {
            _booleanVal = value;
            _booleanRef = null;
        }

        /// <summary>
        /// The variable's value when one is set, else the constant.
        /// </summary>
        public bool Value
        {
            get { return _booleanRef == null ? _booleanVal : _booleanRef.Value; }
        }

        public string GetDescription()
        {
            return _booleanRef == null ? (_booleanVal ? "true" : "false") : _booleanRef.Key;
        }
    }
}
