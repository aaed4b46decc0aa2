/*
 * Holds a boolean test that is either one comparison or a binary tree of sub-conditions joined by
 * a logical operator. A node is a leaf when conditionA is null; Result then solves variableA and
 * variableB through ExpressionSolver according to variableType and compares them, or for Null
 * checks whether GameManager has variableA. Otherwise Result evaluates both children recursively
 * and combines them with logicalOperator. AddConditionElement grows the tree, and DeleteConditionA
 * and DeleteConditionB collapse a node into one of its children.
 */
using System;
using UnityEngine;
using Yarn;
using SaveSystem;

[Serializable]
public class Condition
{

	private string suffixe = "";

	public string Name {
		// suffixe is empty for a root and set to "A" or "B" by the first AddConditionElement
		// split, so children are named from "ConditionA" or "ConditionB".
		get { return ("Condition" + suffixe).Nicify(); }
	}

	//Is text editor or not
	public bool x = true;
	public bool y = true;
	public bool z = true;
	public bool w = true;

	public enum TestType {
		equal,
		notEqual,
		greater,
		greaterOrEqual,
		less,
		lessOrEqual
	}

	//Main condition
	public VariableType variableType;
	public string variableA;

	public TestType testType;

	public string variableB;

	public bool Simple {
		// Simple and Complex both test only conditionA; ComplexResult reads both children, so a
		// node with conditionA set needs a non-null conditionB.
		get { return conditionA == null; }
	}
	
	//Complex condition
	[SerializeReference]
	public Condition conditionA;

	public LogicalOperator logicalOperator;
	
	public Condition(string name = "") {
		suffixe = name;
	}


	//Copy constructor
	public Condition(Condition source) {
		Debug.Log("Copy condition");
		// A null source leaves every field at its default. conditionA is deep-copied only for a
		// complex source, while conditionB is copied in every case; when source.conditionB is null
		// that copy is a default Condition, because this constructor returns early on null.
		if (source == null) {
			return;
		}
		else {
			suffixe = source.suffixe;
			variableType = source.variableType;
			variableA = source.variableA;
			testType = source.testType;
			variableB = source.variableB;
			logicalOperator = source.logicalOperator;
			if (source.Complex) {
				conditionA = new Condition(source.conditionA);
			}
			conditionB = new Condition(source.conditionB);
			Debug.Log("Copy condition success");
		}
	}

	public bool Complex {
		get { return conditionA != null; }
	}


	[SerializeReference]
	public Condition conditionB;

	private bool IsVector {
		get { return Simple && variableType == VariableType.Vector; }
	}
	

	public bool Result {
		get {
			if (Simple) {
				return SimpleResult();
			}
			return ComplexResult();
		}
	}

	public int TestTypeIndex {
		get { return (int) testType; }
		// The cast is unchecked: setting 9 stores a value outside TestType, and every comparison
		// method then falls through to false.
		set { testType = (TestType) value; }
	}

	public string TestTypeStringValue {
		get {
			// Returns the symbol for the current pair of variableType and testType; pairs not
			// listed, such as Bool with greater, give an empty string.
			switch (variableType) {
				case VariableType.Null:
					switch (testType) {
						case TestType.equal:
							return "∃";
						case TestType.notEqual:
							return "∄";
					}

					break;
				case VariableType.Number:
					switch (testType) {
						case TestType.equal:
							return "=";
						case TestType.notEqual:
							return "≠";
						case TestType.greater:
							return ">";
						case TestType.greaterOrEqual:
							return "≥";
						case TestType.less:
							return "<";
						case TestType.lessOrEqual:
							return "≤";
					}

					break;
				case VariableType.String:
					switch (testType) {
						case TestType.equal:
							return "=";
						case TestType.notEqual:
							return "≠";
					}

					break;
				case VariableType.Bool:
					switch (testType) {
						case TestType.equal:
							return "True";
						case TestType.notEqual:
							return "False";
					}

					break;
				case VariableType.Vector:
					switch (testType) {
						case TestType.equal:
							return "=";
						case TestType.notEqual:
							return "≠";
					}

					break;
			}

			return string.Empty;
		}
		set {
			// The mapping ignores variableType, so "=" and "True" both set equal; an unrecognised
			// string leaves testType unchanged.
			if (value == "∃" || value == "=" || value == "True") {
				testType = TestType.equal;
			} else if (value == "∄" || value == "≠" || value == "False") {
				testType = TestType.notEqual;
			} else if (value == ">") {
				testType = TestType.greater;
			} else if (value == "≥") {
				testType = TestType.greaterOrEqual;
			} else if (value == "<") {
				testType = TestType.less;
			} else if (value == "≤") {
				testType = TestType.lessOrEqual;
			}
		}
	}

	public static implicit operator bool(Condition condition) {
		return condition.Result;
	}

	private bool SimpleResult() {
		switch (variableType) {
			case VariableType.Null:
				return NullResult();
			case VariableType.Number:
				return NumberResult();
			case VariableType.String:
				return StringResult();
			case VariableType.Bool:
				return BoolResult();
			case VariableType.Vector:
				return VectorResult();
		}

		return false;
	}

	private bool ComplexResult() {
		// Both children are evaluated before combining, so there is no short-circuit: with and,
		// conditionB is still evaluated when conditionA is false.
		bool resultA = conditionA.Result;
		bool resultB = conditionB.Result;

		switch (logicalOperator) {
			case LogicalOperator.and:
				return resultA && resultB;
			case LogicalOperator.or:
				return resultA || resultB;
			case LogicalOperator.xor:
				return resultA ^ resultB;
		}

		return false;
	}

	private bool NullResult() {
		if (testType == TestType.equal) {
			// equal means the variable exists in GameManager; every other testType is treated as a
			// test for absence.
			return GameManager.HasVariable(variableA);
		}

		return !GameManager.HasVariable(variableA);
	}

	private bool NumberResult() {
		float a = ExpressionSolver.SolveFloatExpression(variableA);
		float b = ExpressionSolver.SolveFloatExpression(variableB);

		switch (testType) {
			case TestType.equal:
				// The solved values are compared as floats with exact equality.
				return a == b;
			case TestType.notEqual:
				return a != b;
			case TestType.greater:
				return a > b;
			case TestType.greaterOrEqual:
				return a >= b;
			case TestType.less:
				return a < b;
			case TestType.lessOrEqual:
				return a <= b;
		}

		return false;
	}

	private bool StringResult() {
		string a = ExpressionSolver.SolveStringExpression(variableA);
		string b = ExpressionSolver.SolveStringExpression(variableB);

		switch (testType) {
			case TestType.equal:
				return a == b;

			case TestType.notEqual:
				return a != b;
		}

		return false;
	}

	private bool BoolResult() {
		// Only variableA is solved and variableB is ignored; equal passes when it is true,
		// notEqual when it is false.
		bool a = ExpressionSolver.SolveBoolExpression(variableA);

		switch (testType) {
			case TestType.equal:
				return a == true;

			case TestType.notEqual:
				return a == false;
		}

		return false;
	}

	private bool VectorResult() {
		Vector4 a = ExpressionSolver.SolveVectorExpression(variableA);
		Vector4 b = ExpressionSolver.SolveVectorExpression(variableB);

		// Only equal and notEqual are handled; ordering test types give false.
		switch (testType) {
			case TestType.equal:
				if (a == b) {
					return true;
				}

				break;

			case TestType.notEqual:
				if (a != b) {
					return true;
				}

				break;
		}

		return false;
	}

	public void DeleteConditionA() {
		// Replaces this node with the contents of conditionB, dropping conditionA. conditionB is
		// overwritten last because the earlier lines read from it; suffixe is kept, so the node
		// keeps its name. If conditionB was a leaf, conditionA becomes null and this node turns
		// Simple.
		variableType = conditionB.variableType;
		variableA = conditionB.variableA;
		testType = conditionB.testType;
		variableB = conditionB.variableB;
		conditionA = conditionB.conditionA;
		logicalOperator = conditionB.logicalOperator;
		conditionB = conditionB.conditionB;
	}

	public void DeleteConditionB() {
		// Mirrors DeleteConditionA: conditionB is taken from conditionA before conditionA itself
		// is replaced, since that assignment loses the reference.
		variableType = conditionA.variableType;
		variableA = conditionA.variableA;
		testType = conditionA.testType;
		variableB = conditionA.variableB;
		logicalOperator = conditionA.logicalOperator;
		conditionB = conditionA.conditionB;
		conditionA = conditionA.conditionA;
	}

	public void AddConditionElement() {
		if (conditionA == null) {
			// First split: the leaf's own test moves into a new child A and a fresh empty child B
			// is added; the parent's comparison fields stay but are no longer read, and
			// logicalOperator keeps its current value.
			conditionA = new Condition("");
			conditionA.suffixe = "A";
			conditionB = new Condition("");
			conditionB.suffixe = "B";

			conditionA.variableType = variableType;
			conditionA.variableA = variableA;
			conditionA.testType = testType;
			conditionA.variableB = variableB;
		}
		else {
			// Already complex: the current tree is pushed down into conditionA, and the copy must
			// be taken before conditionA's fields are overwritten. Example: (P or Q) becomes ((P'
			// or Q) and new), where P' is a copy of P, the object that was P is now the inner
			// node, Q is the same object, and the new conditionB has no suffix.
			conditionA.conditionA = new Condition(conditionA);
			conditionA.logicalOperator = logicalOperator;
			conditionA.conditionB = conditionB;
			
			logicalOperator = LogicalOperator.and;
			conditionB = new Condition("");
		}
	}
}
