/*
 * Key code constants: a consecutive run of function-key values from 0xF700 and four separate codes
 * for backspace, tab, return and keypad enter.
 */
namespace Mirilix.PDF
{
    public enum KeyCodes
    {
        /// <summary>
        /// Each value is one above the previous, so Fn = 0xF703 + n; for example F10 = 0xF703 + 10
        /// = 0xF70D.
        /// </summary>
        UpArrowFunctionKey = 0xF700,
        DownArrowFunctionKey = 0xF701,
        LeftArrowFunctionKey = 0xF702,
        RightArrowFunctionKey = 0xF703,
        F1FunctionKey = 0xF704,
        F2FunctionKey = 0xF705,
        F3FunctionKey = 0xF706,
        F4FunctionKey = 0xF707,
        F5FunctionKey = 0xF708,
        F6FunctionKey = 0xF709,
        F7FunctionKey = 0xF70A,
        F8FunctionKey = 0xF70B,
        F9FunctionKey = 0xF70C,
        F10FunctionKey = 0xF70D,
        F11FunctionKey = 0xF70E,
        F12FunctionKey = 0xF70F,
        F13FunctionKey = 0xF710,
        F14FunctionKey = 0xF711,
        F15FunctionKey = 0xF712,
        F16FunctionKey = 0xF713,
        F17FunctionKey = 0xF714,
        F18FunctionKey = 0xF715,
        F19FunctionKey = 0xF716,
        F20FunctionKey = 0xF717,
        F21FunctionKey = 0xF718,
        F22FunctionKey = 0xF719,
        F23FunctionKey = 0xF71A,
        F24FunctionKey = 0xF71B,
        F25FunctionKey = 0xF71C,
        F26FunctionKey = 0xF71D,
        F27FunctionKey = 0xF71E,
        F28FunctionKey = 0xF71F,
        F29FunctionKey = 0xF720,
        F30FunctionKey = 0xF721,
        F31FunctionKey = 0xF722,
        F32FunctionKey = 0xF723,
        F33FunctionKey = 0xF724,
        F34FunctionKey = 0xF725,
        F35FunctionKey = 0xF726,
        /// <summary>
        /// The run continues past F35 at 0xF726 without a gap.
        /// </summary>
        InsertFunctionKey = 0xF727,
        DeleteFunctionKey = 0xF728,
        HomeFunctionKey = 0xF729,
        BeginFunctionKey = 0xF72A,
        EndFunctionKey = 0xF72B,
        PageUpFunctionKey = 0xF72C,
        PageDownFunctionKey = 0xF72D,
        PrintScreenFunctionKey = 0xF72E,
        ScrollLockFunctionKey = 0xF72F,
        PauseFunctionKey = 0xF730,
        SysReqFunctionKey = 0xF731,
        BreakFunctionKey = 0xF732,
        ResetFunctionKey = 0xF733,
        StopFunctionKey = 0xF734,
        MenuFunctionKey = 0xF735,
        UserFunctionKey = 0xF736,
        SystemFunctionKey = 0xF737,
        PrintFunctionKey = 0xF738,
        ClearLineFunctionKey = 0xF739,
        ClearDisplayFunctionKey = 0xF73A,
        InsertLineFunctionKey = 0xF73B,
        DeleteLineFunctionKey = 0xF73C,
        InsertCharFunctionKey = 0xF73D,
        DeleteCharFunctionKey = 0xF73E,
        PrevFunctionKey = 0xF73F,
        NextFunctionKey = 0xF740,
        SelectFunctionKey = 0xF741,
        ExecuteFunctionKey = 0xF742,
        UndoFunctionKey = 0xF743,
        RedoFunctionKey = 0xF744,
        FindFunctionKey = 0xF745,
        HelpFunctionKey = 0xF746,
        /// <summary>
        /// 0xF747 is 0xF700 + 71, so the run holds 72 values.
        /// </summary>
        ModeSwitchFunctionKey = 0xF747,

        /// <summary>
        /// These four sit below 0xF700 and share no value with each other or with the function-key
        /// run, so a switch can list every member.
        /// </summary>
        BackspaceKey = 0x7f,
        TabKey = 0x30,
        /// <summary>
        /// Explicit values keep these codes fixed whatever order members are declared in.
        /// </summary>
        ReturnKey = 0x24,        
        KeypadEnterKey = 0x4c
    }
}
