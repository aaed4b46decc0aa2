/*
 * Dialogue element that writes one game variable through GameManager when run. RunSetVariable
 * dispatches on type: Null creates or removes the variable, Number and Vector combine the old
 * value with a solved expression using numberOperation, String sets or appends, and Bool
 * overwrites with the solved value. The value field is an expression passed to ExpressionSolver,
 * and an existing variable of another type is treated as zero or empty rather than converted.
 */
using System;
using SaveSystem;
using UnityEngine;

public class SetVariable : DialogueElement
{
    public bool isConditionnal;
    /// <summary>
    /// New instances start with a Condition built from an empty string.
    /// </summary>
    public Condition condition = new Condition("");

    public VariableType type;
    public string variable;

    public enum NullOperation
    {
        create,
        destroy
    }

    public NullOperation nullOperation;

    public enum NumberOperation
    {
        set,
        add,
        substract,
        multiply,
        divide
    }
    public NumberOperation numberOperation;
    
    public enum StringOperation
    {
        set,
        append
    }
    public StringOperation stringOperation;

    /// <summary>
    /// Expression text, solved according to type, for example a number expression for Number.
    /// </summary>
    public string value;

    public override string Label => "set";

    /// <summary>
    /// Number and Vector share numberOperation; String uses stringOperation and Null uses
    /// nullOperation.
    /// </summary>
    public bool IsNumberOperation => type == VariableType.Number || type == VariableType.Vector;
    

    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<SetVariable>();

            copy.name = this.name;
            copy.isConditionnal = this.isConditionnal;
            copy.condition = new Condition(condition);
            copy.type = this.type;
            copy.variable = this.variable;
            copy.nullOperation = this.nullOperation;
            copy.numberOperation = this.numberOperation;
            copy.stringOperation = this.stringOperation;
            copy.value = this.value;
            Debug.Log("Copy Value");

            return copy;
        }
    }

    public void RunSetVariable()
    {
        switch (type)
        {
            // Types not listed here do nothing.
            default: break;
            case VariableType.Null: SetNull(); break;
            case VariableType.Number: SetNumber(); break;
            case VariableType.String: SetString(); break;
            case VariableType.Bool: SetBool(); break;
            case VariableType.Vector: SetVector(); break;
        }
    }

    private void SetNull()
    {
        switch (nullOperation)
        {
            // create passes only the name, with no value.
            case NullOperation.create: GameManager.SetVariable(variable); break;
            case NullOperation.destroy: GameManager.RemoveSaveVariable(variable); break;
        }
    }

    private void SetNumber()
    {
        // A missing or non-Number old value counts as 0, so add on a fresh variable just stores
        // the solved value.
        float oldFloatValue = 0;
        if (GameManager.HasVariable(variable, out SaveValue oldValue))
        {
            if (oldValue.type == VariableType.Number)
            {
                oldFloatValue = oldValue.asFloat;
            }
        }
        
        float valueToApply = ExpressionSolver.SolveFloatExpression(value);
        
        switch (numberOperation)
        {
            default: break;
            case NumberOperation.set:
                // set stores the solved value whatever the old one was.
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.add:
                valueToApply = oldFloatValue + valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
            // Example: old 10 and value "4" give 14 for add, 6 for substract and 40 for multiply.
            case NumberOperation.substract:
                valueToApply = oldFloatValue - valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.multiply:
                valueToApply = oldFloatValue * valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.divide:
                // A zero divisor skips the division and stores 0 itself; old 10 with value "4"
                // gives 2.5, with value "0" gives 0.
                if (valueToApply != 0)
                    valueToApply = oldFloatValue / valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
        }
    }

    private void SetString()
    {
        string valueToApply = ExpressionSolver.SolveStringExpression(value);
        
        switch (stringOperation)
        {
            case StringOperation.set:
                GameManager.SetVariable(variable, valueToApply);
                break;
            case StringOperation.append:
                // A missing or non-String old value counts as empty, so append on a fresh variable
                // acts like set; "ab" appended with "c" gives "abc".
                string convertedOldValue = "";
                if (GameManager.HasVariable(variable, out SaveValue oldValue))
                {
                    if (oldValue.type == VariableType.String)
                    {
                        convertedOldValue = oldValue.asString;
                    }
                }
                valueToApply = convertedOldValue + valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
        }
    }

    private void SetBool()
    {
        // Bool has one operation: the solved expression overwrites the variable.
        bool valueToApply = ExpressionSolver.SolveBoolExpression(value);
        
        GameManager.SetVariable(variable, valueToApply);
    }

    private void SetVector()
    {
        // A missing or non-Vector old value counts as Vector4.zero.
        Vector4 oldVectorValue = Vector4.zero;
        
        if (GameManager.HasVariable(variable, out SaveValue oldValue))
        {
            if (oldValue.type == VariableType.Vector)
            {
                oldVectorValue = oldValue.asVector;
            }
        }
        
        Vector4 valueToApply = ExpressionSolver.SolveVectorExpression(value);
        
        switch (numberOperation)
        {
            default: break;
            case NumberOperation.set:
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.add:
                // Add and substract work per component through the Vector4 operators.
                valueToApply = oldVectorValue + valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.substract:
                valueToApply = oldVectorValue - valueToApply;
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.multiply:
                // Multiplies component by component: (1,2,3,4) times (2,2,2,2) gives (2,4,6,8).
                valueToApply = new Vector4(
                    oldVectorValue.x * valueToApply.x,
                    oldVectorValue.y * valueToApply.y,
                    oldVectorValue.z * valueToApply.z,
                    oldVectorValue.w * valueToApply.w);
                GameManager.SetVariable(variable, valueToApply);
                break;
            case NumberOperation.divide:
                // Zero divisor components become 1, leaving that old component unchanged:
                // (4,6,8,0) over (2,0,4,0) gives (2,6,2,0).
                if (valueToApply.x == 0)
                {
                    valueToApply.x = 1;
                }

                if (valueToApply.y == 0)
                {
                    valueToApply.y = 1;
                }

                if (valueToApply.z == 0)
                {
                    valueToApply.z = 1;
                }

                if (valueToApply.w == 0)
                {
                    valueToApply.w = 1;
                }
                
                valueToApply = new Vector4(
                    oldVectorValue.x / valueToApply.x,
                    oldVectorValue.y / valueToApply.y,
                    oldVectorValue.z / valueToApply.z,
                    oldVectorValue.w / valueToApply.w);
                
                GameManager.SetVariable(variable, valueToApply);
                break;
        }
    }
}
