/*
 * Exercises how conditions, SetVariable steps and ExpressionSolver read and write game variables,
 * and how dialogue branching, EventManager commands and scene loading depend on them. Most tests
 * start from BootWithGold, so a "gold" variable of 3 is set, and the expected numbers below are
 * worked from that value. Errors the engine logs are gathered in EngineHost.Errors. Most tests end
 * by asserting that this list is empty, so an unexpected log fails a test even when every value
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ExpressionTests
{
    /// <summary>
    /// Builds one leaf condition. variableB defaults to empty for the tests that give no right
    /// side, such as the Null and Bool checks.
    /// </summary>
    static Condition Test(VariableType type, string a, Condition.TestType test, string b = "")
        => new Condition { variableType = type, variableA = a, testType = test, variableB = b };

    /// <summary>
    /// Builds a composite condition from two sub-conditions. Either side may itself be a Join,
    /// which is how the nested and/or case is built.
    /// </summary>
    static Condition Join(Condition a, LogicalOperator op, Condition b)
        => new Condition { conditionA = a, logicalOperator = op, conditionB = b };

    /// <summary>
    /// extra is handed to TestScene.Boot so a test can attach managers during boot. gold is set
    /// only after boot returns, so every caller starts with gold = 3.
    /// </summary>
    static GameManager BootWithGold(System.Action<GameManager> extra = null)
    {
        GameManager game = TestScene.Boot(extra);
        GameManager.SetVariable("gold", 3);
        return game;
    }

    [Fact]
    public void ConditionResultForEachTypeAndTest()
    {
        BootWithGold();
        GameManager.SetVariable("name", "Ada");
        GameManager.SetVariable("flag", true);
        GameManager.SetVariable("pos", new Vector4(1, 2, 0, 0));
        var N = VariableType.Number;

        // Null-typed conditions test whether a variable exists: equal holds for the set "gold",
        // and notEqual holds for "silver", which is never set.
        Assert.True(Test(VariableType.Null, "gold", Condition.TestType.equal).Result);
        Assert.True(Test(VariableType.Null, "silver", Condition.TestType.notEqual).Result);
        Assert.False(Test(VariableType.Null, "gold", Condition.TestType.notEqual).Result);

        // With gold = 3: 3*2+1 = 7 > 6 holds, 3*2 = 6 > 6 does not, and 3/(1+2) = 1. The less case
        // shows the right side is solved as an expression too: 3 < 3+1.
        Assert.True(Test(N, "gold * 2 + 1", Condition.TestType.greater, "6").Result);
        Assert.False(Test(N, "gold * 2", Condition.TestType.greater, "6").Result);
        Assert.True(Test(N, "gold / (1 + 2)", Condition.TestType.equal, "1").Result);
        Assert.True(Test(N, "gold", Condition.TestType.notEqual, "4").Result);
        Assert.True(Test(N, "gold * 2", Condition.TestType.greaterOrEqual, "6").Result);
        Assert.True(Test(N, "gold", Condition.TestType.less, "gold + 1").Result);
        Assert.True(Test(N, "gold", Condition.TestType.lessOrEqual, "3").Result);
        Assert.False(Test(N, "gold", Condition.TestType.lessOrEqual, "2").Result);

        Assert.True(Test(VariableType.String, "name", Condition.TestType.equal, "Ada").Result);
        Assert.False(Test(VariableType.String, "name", Condition.TestType.equal, "Bob").Result);
        Assert.True(Test(VariableType.String, "name", Condition.TestType.notEqual, "Bob").Result);

        // With no right side, equal passes when the left side reads true and notEqual passes when
        // it reads false. The literal "false" is parsed as a bool.
        Assert.True(Test(VariableType.Bool, "flag", Condition.TestType.equal).Result);
        Assert.False(Test(VariableType.Bool, "flag", Condition.TestType.notEqual).Result);
        Assert.True(Test(VariableType.Bool, "false", Condition.TestType.notEqual).Result);

        // The vector literal on the right is compared with the stored Vector4 component by
        // component. A difference in only the last component is enough for notEqual.
        Assert.True(Test(VariableType.Vector, "pos", Condition.TestType.equal, "1,2,0,0").Result);
        Assert.True(Test(VariableType.Vector, "pos", Condition.TestType.notEqual, "1,2,0,1").Result);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ComplexConditionAndOrXor()
    {
        BootWithGold();
        // Local functions, so each call builds a fresh Condition. yes solves to 7 > 6 (true) and
        // no solves to 1 == 2 (false).
        Condition yes() => Test(VariableType.Number, "gold * 2 + 1", Condition.TestType.greater, "6");
        Condition no() => Test(VariableType.Number, "gold / (1 + 2)", Condition.TestType.equal, "2");

        Assert.False(Join(yes(), LogicalOperator.and, no()).Result);
        Assert.True(Join(yes(), LogicalOperator.and, yes()).Result);
        Assert.True(Join(no(), LogicalOperator.or, yes()).Result);
        Assert.False(Join(no(), LogicalOperator.or, no()).Result);
        // xor holds only when exactly one side holds, so yes xor yes is false.
        Assert.True(Join(yes(), LogicalOperator.xor, no()).Result);
        Assert.False(Join(yes(), LogicalOperator.xor, yes()).Result);
        Assert.True(Join(Join(no(), LogicalOperator.or, yes()), LogicalOperator.and, yes()).Result);
        // Wrapping a composite in the Condition constructor keeps the composite's result.
        Assert.False(new Condition(Join(yes(), LogicalOperator.and, no())).Result);
        Assert.True(new Condition(Join(no(), LogicalOperator.or, yes())).Result);
    }

    /// <summary>
    /// Builds a SetVariable step and runs it at once. The operation parameters left at default act
    /// as plain assignment (or creation, for Null), as the traced values in
    /// SetVariableAppliesEachOperation show.
    /// </summary>
    static void Run(VariableType type, string variable, string value,
        SetVariable.NumberOperation number = default, SetVariable.StringOperation text = default,
        SetVariable.NullOperation nul = default)
    {
        var step = ScriptableObject.CreateInstance<SetVariable>();
        step.type = type;
        step.variable = variable;
        step.value = value;
        step.numberOperation = number;
        step.stringOperation = text;
        step.nullOperation = nul;
        step.RunSetVariable();
    }

    [Fact]
    public void SetVariableAppliesEachOperation()
    {
        BootWithGold();
        var N = VariableType.Number;
        Run(VariableType.Null, "met", null);
        Assert.True(GameManager.HasVariable("met"));
        // The destroy operation removes the variable that the default Null operation created.
        Run(VariableType.Null, "met", null, nul: SetVariable.NullOperation.destroy);
        Assert.False(GameManager.HasVariable("met"));

        // Trace with gold = 3: assign 5, add 6 → 11, subtract (3-1)/2 = 1 → 10, multiply by 3 →
        // 30, divide by 6 → 5.
        Run(N, "x", "gold + 2");
        Run(N, "x", "gold * 2", SetVariable.NumberOperation.add);
        Run(N, "x", "(gold - 1) / 2", SetVariable.NumberOperation.substract);
        Run(N, "x", "gold", SetVariable.NumberOperation.multiply);
        Run(N, "x", "gold * 2", SetVariable.NumberOperation.divide);
        GameManager.HasNumber("x", out float x);
        Assert.Equal(5f, x);

        Run(VariableType.String, "s", "Ada");
        // append adds the solved text to the current value, keeping its leading space.
        Run(VariableType.String, "s", " Lovelace", text: SetVariable.StringOperation.append);
        GameManager.HasString("s", out string s);
        Assert.Equal("Ada Lovelace", s);

        Run(VariableType.Bool, "b", "true");
        GameManager.HasBool("b", out bool b);
        Assert.True(b);

        // "v" does not exist yet, so add starts from zero: (4,6), then add (3,1) → (7,7). Dividing
        // by (7,0) gives x = 1, and per the expected result the zero divisor leaves y at 7 and z,
        // w at 0.
        Run(VariableType.Vector, "v", "4, 6", SetVariable.NumberOperation.add);
        Run(VariableType.Vector, "v", "gold, 1", SetVariable.NumberOperation.add);
        Run(VariableType.Vector, "v", "7, 0", SetVariable.NumberOperation.divide);
        GameManager.HasVector("v", out Vector4 v);
        Assert.Equal(new Vector4(1, 7, 0, 0), v);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Creates a named DialogueNode holding the given elements in order.
    /// </summary>
    static DialogueNode Node(string name, params DialogueElement[] elements)
    {
        var node = ScriptableObject.CreateInstance<DialogueNode>();
        node.name = name;
        node.elements = new List<DialogueElement>(elements);
        return node;
    }

    /// <summary>
    /// Each branch node runs this step, which records which node was reached in the string variable
    /// "branch".
    /// </summary>
    static SetVariable SetBranch(string value)
    {
        var step = ScriptableObject.CreateInstance<SetVariable>();
        step.type = VariableType.String;
        step.variable = "branch";
        step.value = value;
        return step;
    }

    [Fact]
    public void VariableTestChoosesBranchInDialogue()
    {
        GameManager game = BootWithGold(g => g.dialogueManager = TestScene.Add<DialogueManager>(g.gameObject, "Dialogue"));
        var test = ScriptableObject.CreateInstance<VariableTest>();
        // When gold > 2, flow follows the VariableTest's own output to Yes. Otherwise it falls
        // through to the Start node's output, No.
        test.condition = Test(VariableType.Number, "gold", Condition.TestType.greater, "2");
        DialogueNode yes = Node("Yes", SetBranch("yes")), no = Node("No", SetBranch("no"));
        DialogueNode start = Node("Start", test);
        test.output = new BaseNode.Output(yes);
        start.output = new BaseNode.Output(no);
        var tree = ScriptableObject.CreateInstance<DialogueTree>();
        tree.nodes = new List<BaseNode> { start, yes, no };

        // Each pass resets gold and restarts the same tree. Because "branch" is overwritten on
        // every pass, the stale "yes" from the first pass cannot satisfy the second. RunUntil
        // stops once the dialogue ends or the cap of 30 is reached.
        foreach ((int gold, string branch) in new[] { (3, "yes"), (2, "no") })
        {
            GameManager.SetVariable("gold", gold);
            game.dialogueManager.StartDialogue(tree, "Start");
            EngineHost.RunUntil(() => !DialogueManager.InDialogue, 30);
            GameManager.HasString("branch", out string taken);
            Assert.Equal(branch, taken);
        }
        // After the dialogue finishes, the game mode is back to exploration.
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EventManagerInvokeHonoursModesAndCondition()
    {
        int modal = 0, conditional = 0;
        EventManager events = null;
        GameManager game = BootWithGold(g =>
        {
            events = TestScene.Add<EventManager>(g.gameObject, "Events");
            var onModal = new UnityEvent();
            onModal.AddPersistentListener(() => modal++);
            var onCondition = new UnityEvent();
            onCondition.AddPersistentListener(() => conditional++);
            // "modal" may only fire while the game mode is in the dialogue|menu mask, and "rich"
            // only while gold >= 5. The counters record how many times each listener actually ran.
            events.commands = new SerializedDictionary<string, EventManager.Command>
            {
                ["modal"] = new EventManager.Command { isModal = true, gameModeMask = GameManager.GameModeMask.dialogue | GameManager.GameModeMask.menu, commandEvent = onModal },
                ["rich"] = new EventManager.Command { hasCondition = true, condition = Test(VariableType.Number, "gold", Condition.TestType.greaterOrEqual, "5"), commandEvent = onCondition },
            };
        });

        // The first call happens in the mode set at boot, which is outside the mask, so only the
        // call made after switching to dialogue counts.
        events.Invoke("modal");
        game.Mode = GameManager.GameMode.dialogue;
        events.Invoke("modal");
        Assert.Equal(1, modal);

        // gold = 3 fails the >= 5 check, so only the call after gold becomes 5 runs the listener.
        events.Invoke("rich");
        GameManager.SetVariable("gold", 5);
        events.Invoke("rich");
        Assert.Equal(1, conditional);

        Assert.Empty(EngineHost.Errors);
        // Errors is checked empty just before, so the logged message naming "nothing" can only
        // come from this unknown command.
        events.Invoke("nothing");
        Assert.Contains(EngineHost.Errors, e => e.Contains("nothing"));
    }

    [Fact]
    public void SceneNameConditionHoldsInLoadedScene()
    {
        GameManager game = TestScene.Boot();
        // Right after boot, the scene variable holds the test scene's name, "Test".
        Assert.True(Test(VariableType.String, CommonVariables.Scene, Condition.TestType.equal, "Test").Result);
        Assert.False(Test(VariableType.String, CommonVariables.Scene, Condition.TestType.equal, "Town").Result);

        game.MoveToScene("Town", "Gate");
        // Waits for loading to finish and the scene variable to change to "Town", with a cap of
        // 600.
        EngineHost.RunUntil(() => !game.IsLoading && GameManager.HasString(CommonVariables.Scene, out string n) && n == "Town", 600);
        Assert.True(Test(VariableType.String, "_scene.name", Condition.TestType.equal, "Town").Result);
        // The gate passed to MoveToScene is stored and can be read back by name after the load.
        Assert.True(Test(VariableType.String, "_scene.gate", Condition.TestType.equal, "Gate").Result);
    }

    [Fact]
    public void PrecedenceParenthesesAndUnaryMinus()
    {
        BootWithGold();
        // Precedence and left associativity: 2+3*4 = 14, 10-4-3 = 3 (not 9), and 8/4/2 = 1 (not
        // 4). With gold = 3, 3*2.5-6 = 1.5.
        Assert.Equal(14f, ExpressionSolver.SolveFloatExpression("2 + 3 * 4"));
        Assert.Equal(20f, ExpressionSolver.SolveFloatExpression("(2 + 3) * 4"));
        Assert.Equal(3f, ExpressionSolver.SolveFloatExpression("10 - 4 - 3"));
        Assert.Equal(1f, ExpressionSolver.SolveFloatExpression("8/4/2"));
        Assert.Equal(1.5f, ExpressionSolver.SolveFloatExpression("gold*(1+1.5)-6"));
        // Unary minus binds to its operand: -3+5 = 2, 3*-(3) = -9, and a double negation gives
        // back 3.
        Assert.Equal(2f, ExpressionSolver.SolveFloatExpression("-gold + 5"));
        Assert.Equal(-9f, ExpressionSolver.SolveFloatExpression("gold * -(1 + 2)"));
        Assert.Equal(3f, ExpressionSolver.SolveFloatExpression("--gold"));
    }

    [Fact]
    public void VectorLiteralAgainstVariable()
    {
        BootWithGold();
        GameManager.SetVariable("pos", new Vector2(1, 2));
        // A stored Vector2 and a two-part literal both read back padded with zeros to four
        // components. Each component may be an expression: (3, 6, -1, 0).
        Assert.Equal(new Vector4(1, 2, 0, 0), ExpressionSolver.SolveVectorExpression("pos"));
        Assert.Equal(new Vector4(1, 2, 0, 0), ExpressionSolver.SolveVectorExpression("1,2"));
        Assert.Equal(new Vector4(3, 6, -1, 0), ExpressionSolver.SolveVectorExpression("gold, gold * 2, (1 - 2)"));
        Assert.True(Test(VariableType.Vector, "1,2,0,0", Condition.TestType.equal, "pos").Result);
        Assert.True(Test(VariableType.Vector, "pos", Condition.TestType.notEqual, "2,1,0,0").Result);
        Assert.Empty(EngineHost.Errors);
        // A literal with more than four components gives zero and logs exactly one error.
        Assert.Equal(Vector4.zero, ExpressionSolver.SolveVectorExpression("1,2,3,4,5"));
        Assert.Single(EngineHost.Errors);
    }

    [Fact]
    public void MissingVariableReadsAsEmpty()
    {
        BootWithGold();
        // A missing variable reads as 0 in numbers, false in bools and zero in vectors. Read as a
        // string, the text comes back unchanged. None of these log an error.
        Assert.Equal(1f, ExpressionSolver.SolveFloatExpression("missing + 1"));
        Assert.Equal("missing", ExpressionSolver.SolveStringExpression("missing"));
        Assert.False(ExpressionSolver.SolveBoolExpression("missing"));
        Assert.Equal(Vector4.zero, ExpressionSolver.SolveVectorExpression("missing"));
        Assert.False(Test(VariableType.Bool, "missing", Condition.TestType.equal).Result);
        Assert.True(Test(VariableType.Number, "missing", Condition.TestType.equal, "0").Result);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UnsolvableTextLogsErrorAndGivesZero()
    {
        BootWithGold();
        // Covers a trailing operator, unbalanced parentheses on either side, two operands with no
        // operator, and a leading binary operator. Errors is cleared on each pass so Single counts
        // only the current text's error.
        foreach (string text in new[] { "2 +", "(gold + 1", "gold + 1)", "3 4", "* 2" })
        {
            EngineHost.Errors.Clear();
            Assert.Equal(0f, ExpressionSolver.SolveFloatExpression(text));
            Assert.Single(EngineHost.Errors);
        }
        Assert.False(Test(VariableType.Number, "gold +", Condition.TestType.greater, "2").Result);
        // The last pass leaves one error, from "* 2", and the unsolvable left side of the
        // condition adds one more, giving 2.
        Assert.Equal(2, EngineHost.Errors.Count);
    }
}
