/*
 * Three end choices: Loop, Reverse and Stop; Loop is the zero default.
 */
namespace PathCreation {
    public enum EndOfPathInstruction {
        Loop,
        Reverse,
        Stop
    }
}
