/*
 * Carries a lexer reference and state-transition values in public mutable fields.
 */
using System;


namespace LitJson
{
    internal class FsmContext
    {
        public Boolean Return;
        public Int32 NextState;
        public Lexer L;
        public Int32 StateStack;
    }
}
