/*
 * Evaluates infix arithmetic text one character at a time with two stacks: an operand stack of
 * doubles and an operator stack that has a "#" marker at its bottom. Evaluate resets the parse
 * state, prepares the text and calls EvaluateStatement, which runs ParseExpression. ParseOperand
 * and its helpers read numbers, names, functions, brackets, arguments and a postfix "!".
 * PushOperator first applies every stacked operator that binds at least as tightly as the new one,
 * through ApplyBinaryOperator or ApplyUnaryOperator, and each result is rounded and pushed back. A
 * variable table survives across calls, holds pi, e and the last result, and raises ResultChanged
 * when written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace MathEvaluation
{
    /// <summary>
    /// One instance keeps all parse state in fields, so an evaluation must finish before the next
    /// one starts on the same object.
    /// </summary>
    class MathEvaluator
    {
        /// <summary>
        /// Signature of ResultChanged, which fires after ResetMemory rebuilds the variable table
        /// and after each SetVariable.
        /// </summary>
        internal delegate void ResultChangedHandler(object sender, EventArgs e);
        /// <summary>
        /// Values waiting for an operator; after a full parse, its top is the expression's value.
        /// </summary>
        private Stack<double> operandStack;
        /// <summary>
        /// Pending operators; the bottom "#" and the extra "#" pushed for each open bracket mark
        /// where ParseExpression stops applying operators.
        /// </summary>
        private Stack<string> operatorStack;
        /// <summary>
        /// Always a single character: " " before the first read, then expression[position], and ";"
        /// once the end marker is reached.
        /// </summary>
        private string currentToken;
        /// <summary>
        /// Index of currentToken in expression; it is -1 until the first character is read, and
        /// ReportError adds it to a message only when it is not negative.
        /// </summary>
        private int position;
        private string expression;
        /// <summary>
        /// Named values kept across Evaluate calls; only ResetMemory replaces them.
        /// </summary>
        private Dictionary<string, double> variables;

        /// <summary>
        /// The caller pops the right operand first, so operand1 is the left one: "log" uses
        /// operand1 as the base, so log(2,8) gives 3, and "root" uses it as the degree, so
        /// root(3,27) gives 3; "@" is max and "\" is min.
        /// </summary>
        private void ApplyBinaryOperator(string op, double operand1, double operand2)
        {
            double result = 0;
            try
            {
                switch (op)
                {
                    case "+":
                        result = operand1 + operand2;
                        break;
                    case "-":
                        result = operand1 - operand2;
                        break;
                    case "*":
                        result = operand1 * operand2;
                        break;
                    case "/":
                        // Double division by zero does not throw: 1/0 gives infinity and 0/0 gives
                        // NaN, and these are pushed like any other value.
                        result = operand1 / operand2;
                        break;
                    case "%":
                        result = operand1 % operand2;
                        break;
                    case "^":
                        result = Math.Pow(operand1, operand2);
                        break;
                    case "log":
                        result = Math.Log(operand2, operand1);
                        break;
                    case "root":
                        result = Math.Pow(operand2, 1.0 / operand1);
                        break;
                    case "@":
                        result = Math.Max(operand1, operand2);
                        break;
                    case "\\":
                        result = Math.Min(operand1, operand2);
                        break;
                }
                operandStack.Push(RoundResult(result));
            }
            catch (Exception ex)
            {
                // The failure is logged, and nothing is pushed for this operator.
                ReportError(ex.Message);
            }
        }

        /// <summary>
        /// The caller has already popped the operator and its single operand; this covers the named
        /// functions, unary minus "_" and the postfix "!".
        /// </summary>
        void ApplyUnaryOperator(string op, double operand)
        {
            // It starts at 1 because the "!" loop multiplies into it, so 0! and 1! both give 1.
            double result = 1;
            try
            {
                switch (op)
                {
                    case "round":
                        // Math.Round rounds midpoints to even by default, so round(2.5) is 2 and
                        // round(3.5) is 4.
                        result = (int)Math.Round(operand, 0);
                        break;
                    case "rounddown":
                        // The int cast truncates toward zero, so rounddown(2.7) is 2 and
                        // rounddown(-2.7) is -2.
                        result = (int)operand;
                        break;
                    case "_":
                        result = -operand;
                        break;
                    case "abs":
                        result = Math.Abs(operand);
                        break;
                    case "acos":
                        result = Math.Acos(operand);
                        break;
                    case "asin":
                        result = Math.Asin(operand);
                        break;
                    case "atan":
                        result = Math.Atan(operand);
                        break;
                    case "cos":
                        result = Math.Cos(operand);
                        break;
                    case "ln":
                        result = Math.Log(operand);
                        break;
                    case "log10":
                        result = Math.Log10(operand);
                        break;
                    case "sin":
                        result = Math.Sin(operand);
                        break;
                    case "sqrt":
                        result = Math.Sqrt(operand);
                        break;
                    case "tan":
                        result = Math.Tan(operand);
                        break;
                    case "exp":
                        result = Math.Exp(operand);
                        break;
                    case "!":
                        // The operand is truncated first, so 3.7! is 3! = 6, and any operand below
                        // 2 leaves result at 1; for 5 the loop multiplies in 2, 3, 4 and 5 to give
                        // 120.
                        for (int i = 2; i <= (int)operand; i++)
                        {
                            result *= i;
                        }
                        break;
                }
                operandStack.Push(RoundResult(result));
            }
            catch (Exception ex)
            {
                ReportError(ex.Message);
            }
        }

        /// <summary>
        /// Rounds to 10 decimals to hide binary error, so 0.1+0.2 yields 0.3 instead of
        /// 0.30000000000000004; magnitudes below 5e-11, such as 1e-11, become 0.
        /// </summary>
        double RoundResult(double result)
        {
            return Math.Round(result, 10);
        }

        /// <summary>
        /// Set by ExpectToken or ManageVar and appended to Evaluate's report; ResetState clears it.
        /// </summary>
        private string lastError = "";
        /// <summary>
        /// Name under which each successful Evaluate stores its result.
        /// </summary>
        internal string resultVariableName = "CALCULATED_VALUE";

        /// <summary>
        /// Initialize runs before the custom name is assigned, so the table starts with an entry
        /// under the default name, and the custom name is added only by the first successful
        /// Evaluate.
        /// </summary>
        internal MathEvaluator(string sResultVariableName = null)
        {
            Initialize();
            if (!string.IsNullOrEmpty(sResultVariableName))
            {
                resultVariableName = sResultVariableName;
            }
        }

        /// <summary>
        /// Rebuilds the variables to pi, e and the result entry, then resets the parse state.
        /// </summary>
        internal void Initialize()
        {
            ResetMemory();
            ResetState();
        }

        /// <summary>
        /// Evaluate calls this first, so stacks left by a failed earlier run never carry over;
        /// variables are left as they are.
        /// </summary>
        internal void ResetState()
        {
            operandStack = new Stack<double>();
            operatorStack = new Stack<string>();
            // The marker's precedence is 0 (the GetPrecedence default), so PushOperator's loop
            // stops at it and ParseExpression drains down to it.
            operatorStack.Push("#");
            currentToken = " ";
            position = -1;
            lastError = "";
        }

        // ==========================================================//
        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="expr">mathematical expression</param>
        /// <param name="dbResult">evaluation result</param>
        /// <param name="sContextDescription">should contain for instance the description of the context that needs the evaluation</param>
        /// <returns>true if no error, false otherwise</returns>
        public bool Evaluate(string expr, out double dbResult, bool bShowErrors, string sContextDescription = null)
        // ==========================================================//
        {
            double dbNumber;
            ResetState();
            expression = expr;
            dbResult = 0;

            // Prefix for every report built below; a context "Step 1" gives "Step 1 => ".
            string sContext = sContextDescription == null ? "" : sContextDescription + " => ";
            try
            {
                // This is false only when nothing is left after spaces and tabs are stripped, as
                // with "  \t ".
                if (PrepareExpression(ref expression))
                {
                    if (EvaluateStatement(out dbNumber))
                    {
                        // Stores the value under resultVariableName, which raises ResultChanged,
                        // before returning it.
                        SetVariable(resultVariableName, dbNumber);
                        dbResult = dbNumber;
                        return true;
                    }
                }
                else
                {
                    if (bShowErrors)
                    {
                        ReportError(sContext + "Empty math expression");
                    }
                    return false;
                }
            }
            catch (Exception)
            {
            }

            // Reached after a parse failure or after any exception caught above, such as
            // double.Parse rejecting "1.2.3"; both end in the same report.
            if (bShowErrors)
            {
                // The report holds the context, the text as passed in and lastError when set;
                // ReportError adds the position.
                sContext += "Erroneous math expression: " + expr + "\r\n\r\n";
                if (!String.IsNullOrEmpty(lastError))
                {
                    sContext += lastError;
                }

                ReportError(sContext);
            }

            return false;
        }

        /// <summary>
        /// A statement is a full expression followed by the ";" that PrepareExpression appended;
        /// Peek leaves the value on the stack. ManageVar also uses this for the right side of "=",
        /// so an assignment takes the rest of the text as its value.
        /// </summary>
        private bool EvaluateStatement(out double dbResult)
        {
            dbResult = 0;
            if (ParseExpression())
            {
                if (ExpectToken(";"))
                {
                    dbResult = operandStack.Peek();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads an operand, then any number of operator-and-operand pairs, then applies the
        /// pending operators down to the nearest "#": the bottom marker, or the one pushed for the
        /// current bracket.
        /// </summary>
        private bool ParseExpression()
        {
            if (!ParseOperand())
            {
                return false;
            }

            // Only a binary operator character continues the loop; anything else, such as ")" or
            // ";", ends this expression and is left for the caller.
            while (ExpressionTokens.IsBinaryOperator(currentToken))
            {
                PushOperator(currentToken);
                NextToken();
                if (!ParseOperand())
                {
                    return false;
                }
            }

            while (operatorStack.Peek() != "#")
            {
                ApplyTopOperator();
            }

            return true;
        }

        /// <summary>
        /// Branches on the current character: a digit or ".", a letter, a prefix "-", an opening
        /// bracket, or a "," before an argument; any other character fails without setting
        /// lastError.
        /// </summary>
        private bool ParseOperand()
        {
            // Digits are tested before letters because IsLetterOrDigit also accepts digits; a name
            // can still contain digits after its first letter, as in "x2".
            if (ExpressionTokens.IsNumberChar(currentToken))
            {
                ManageNum();
            }
            else if (ExpressionTokens.IsLetterOrDigit(currentToken))
            {
                if (!ManageVar())
                {
                    return false;
                }
            }
            else if (ExpressionTokens.IsUnaryFunction(currentToken))
            {
                // A leading "-" becomes unary "_", pushed without applying the operator before it,
                // which still waits for this operand. With precedence 36 it sits below "^" and above
                // "*" and "%", so "-2^2" gives -4 and "8/-2*2" gives -8.
                operatorStack.Push(ExpressionTokens.NormalizeOperator(currentToken));
                NextToken();
                if (!ParseOperand())
                {
                    return false;
                }
            }
            else if (currentToken == "(")
            {
                NextToken();
                // A new "#" fences off the bracket's operators, so the inner ParseExpression
                // applies only those and leaves outer ones pending, such as the "*" in "2*(3+4)".
                operatorStack.Push("#");
                bool bInnerResult = ParseExpression();
                // A "," is also accepted here; on failure the message names ")", because
                // ExpectToken reports its first choice, so "(1+2" gives "Missing token ')'".
                if (!ExpectToken(")", ",") || !bInnerResult)
                {
                    return false;
                }
                // Removes this bracket's "#" so later operators can reach the outer ones again.
                operatorStack.Pop();
                // A bracket followed directly by an operand multiplies, so "(2)(3)" gives 6.
                InsertImplicitMultiplication();
                HandlePostfix();
            }
            else if (currentToken == ",")
            {
                // Skips the "," and reads the argument after it; HandlePostfix sends the second
                // argument of log or root here, as in log(2,8).
                NextToken();
                if (!ParseOperand())
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects a run of digits and dots and parses it with the invariant culture, so "." is
        /// always the decimal point and ".5" gives 0.5; a run such as "1.2.3" throws, and Evaluate
        /// reports it.
        /// </summary>
        private void ManageNum()
        {
            StringBuilder sb = new StringBuilder();
            while (ExpressionTokens.IsNumberChar(currentToken))
            {
                AppendToken(ref sb);
            }
            operandStack.Push(double.Parse(sb.ToString(), CultureInfo.InvariantCulture));
            // Makes "2pi" read as 2*pi and "3(4)" as 12.
            InsertImplicitMultiplication();
            HandlePostfix();
        }

        /// <summary>
        /// Collects a run of ASCII letters and digits and treats it as a function name, an
        /// assignment target or a variable; the text is already lower case from PrepareExpression.
        /// </summary>
        bool ManageVar()
        {
            StringBuilder sb = new StringBuilder();
            while (ExpressionTokens.IsLetterOrDigit(currentToken))
            {
                AppendToken(ref sb);
            }
            string sVariableName = sb.ToString();

            if (ExpressionTokens.IsFunctionName(sVariableName))
            {
                // Functions have precedence 64, so in "sin(0)+1" the sin is applied when "+" is
                // pushed, giving 0+1 = 1.
                PushOperator(sVariableName);
                if (!ParseOperand())
                {
                    return false;
                }
            }
            else
            {
                double dbValue = 0;
                // For "x=3+4", the rest is evaluated to 7, stored as x and left on the stack;
                // NextToken stays on ";", so the outer EvaluateStatement still finds its end
                // marker and also returns 7.
                if (currentToken == "=")
                {
                    //assignment
                    NextToken();
                    if (!EvaluateStatement(out dbValue))
                    {
                        return false;
                    }
                    SetVariable(sVariableName, dbValue);
                }
                else
                {
                    // A known name acts like a number, with implicit multiplication and "!", so
                    // "2pi" works; an unknown name fails with a message.
                    if (TryGetVariable(sVariableName, out dbValue))
                    {
                        operandStack.Push(dbValue);
                        InsertImplicitMultiplication();
                        HandlePostfix();
                    }
                    else
                    {
                        lastError = "Invalid variable in math expression : " + sVariableName;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Called right after an operand: when the next character is not a binary operator, a
        /// terminator or "!", a "*" is pushed and the next operand is read, so "2(3+1)" gives 8.
        /// </summary>
        void InsertImplicitMultiplication()
        {
            if (!ExpressionTokens.IsBinaryOperator(currentToken) && !ExpressionTokens.IsTerminator(currentToken) && !ExpressionTokens.IsPostfixOperator(currentToken))
            {
                PushOperator("*");
                ParseOperand();
            }
        }

        /// <summary>
        /// Handles what may follow an operand other than a binary operator: "!" pushes the
        /// factorial, and a "," leads to the next argument.
        /// </summary>
        void HandlePostfix()
        {
            string t = currentToken;
            if (t == "!")
            {
                // Precedence 48 puts "!" above "*" and "^", so "2*3!" is 2*6 = 12; the implicit
                // multiplication after it makes "3!2" equal 6*2 = 12.
                PushOperator("!");
                NextToken();
                InsertImplicitMultiplication();
                return;
            }
            if (t != ",")
            {
                return;
            }
            ParseOperand();
        }

        /// <summary>
        /// For "2+3*4", "*" (24) finds "+" (4) below it and is pushed on top, so 3*4 is done first
        /// and the result is 14; the "#" marker ends the loop.
        /// </summary>
        private void PushOperator(string op)
        {
            while (ExpressionTokens.ComparePrecedence(operatorStack.Peek(), op) > 0)
            {
                ApplyTopOperator();
            }
            operatorStack.Push(op);
        }

        /// <summary>
        /// Operators in BinaryOperators, which include "log" and "root", take two operands, with
        /// the later one popped first as the right side; all others, including "_" and "!", take
        /// one.
        /// </summary>
        private void ApplyTopOperator()
        {
            if (ExpressionTokens.IsBinaryOperator(operatorStack.Peek()))
            {
                double operand2 = operandStack.Pop();
                double operand1 = operandStack.Pop();
                ApplyBinaryOperator(operatorStack.Pop(), operand1, operand2);
            }
            else
            {
                ApplyUnaryOperator(operatorStack.Pop(), operandStack.Pop());
            }
        }

        /// <summary>
        /// Because ";" is never moved past, repeated calls at the end cannot index beyond the
        /// string.
        /// </summary>
        void NextToken()
        {
            if (currentToken != ";")
            {
                //only if not end of string
                currentToken = expression[++position].ToString();
            }
        }

        /// <summary>
        /// Adds the current character to the word being built and advances; callers loop while the
        /// character still belongs to that word.
        /// </summary>
        void AppendToken(ref StringBuilder sb)
        {
            sb.Append(currentToken);
            NextToken();
        }

        /// <summary>
        /// Consumes the current character if it matches any expected token; on failure nothing is
        /// consumed, and lastError names only the first expected token.
        /// </summary>
        bool ExpectToken(params string[] expectedTokens)
        {
            for (int i = 0; i < expectedTokens.Length; i++)
            {
                if (currentToken == expectedTokens[i])
                {
                    NextToken();
                    return true;
                }
            }

            lastError = "Missing token '" + ExpressionTokens.DisplayToken(expectedTokens[0]) + "' in math expression";
            return false;
        }

        /// <summary>
        /// The s passed in is the expression field, so NextToken reads the prepared text. A length
        /// of at least 2 means one real character comes before the ";" marker, so "" and " " give
        /// false.
        /// </summary>
        bool PrepareExpression(ref string s)
        {
            //replace tabs and spaces
            s = s.Replace(" ", "").Replace("\t", "").ToLower() + ";";
            if (s.Length >= 2)
            {
                NextToken();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The position is added only once parsing has begun; the text goes to the shared logger.
        /// </summary>
        void ReportError(string message)
        {
            if (position >= 0)
            {//crash or error
                message += "\r\nError encountered at position " + position;
            }
            Norvimex.Logging.Logger.LogError(message, false);
        }

        #region Helpers

        /// <summary>
        /// Linear search with exact, case-sensitive string equality.
        /// </summary>
        static bool IsInArray(string token, string[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == token)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Raised by ResetMemory and by each SetVariable, including the result store at the end of
        /// Evaluate.
        /// </summary>
        internal event ResultChangedHandler ResultChanged;

        /// <summary>
        /// Builds a new dictionary instead of clearing the old one, so a table obtained earlier
        /// through Variables keeps its old entries.
        /// </summary>
        void ResetMemory()
        {
            variables = new Dictionary<string, double>();
            variables.Add("pi", Math.PI);
            variables.Add("e", Math.E);

            variables.Add(resultVariableName, 0);

            if (ResultChanged != null)
            {
                ResultChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the live table, so later evaluations see changes made through it, but those
        /// changes raise no ResultChanged.
        /// </summary>
        internal Dictionary<string, double> Variables
        {
            get { return variables; }
        }

        /// <summary>
        /// Adds a name or overwrites its value, so an assignment such as "pi=3" replaces a built-in
        /// value; the event fires even when the value is unchanged.
        /// </summary>
        internal void SetVariable(string name, double val)
        {
            if (variables.ContainsKey(name))
            {
                variables[name] = val;
            }
            else
            {
                variables.Add(name, val);
            }

            // raise refresh event
            if (ResultChanged != null)
            {
                ResultChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// The lookup is case-sensitive, and expression text arrives lower-cased, so only
        /// lower-case keys can be reached from an expression.
        /// </summary>
        internal bool TryGetVariable(string name, out double dbValue)
        {
            if (variables.ContainsKey(name))
            {
                dbValue = variables[name];
                return true;
            }
            else
            {
                dbValue = 0;
                return false;
            }
        }

        #endregion

        #region Tokens
        /// <summary>
        /// Static tables that classify single characters and collected words, plus the precedence
        /// order that PushOperator relies on.
        /// </summary>
        internal static class ExpressionTokens
        {
            internal const string UnaryMinusToken = "_";
            internal const string OpenParen = "(";
            internal const string CloseParen = ")";
            internal const string MultiplyOp = "*";
            internal const string AddOp = "+";
            internal const string SubtractOp = "-";
            internal const string DivideOp = "/";
            internal const string PowerOp = "^";
            internal const string FactorialOp = "!";
            internal const string ModuloOp = "%";
            internal const string MaxOp = "@";
            internal const string MinOp = "\\";
            internal const string StackBottom = "#";
            internal const string EndToken = ";";
            internal const string AssignOp = "=";
            internal const string SpaceToken = " ";
            internal const string ArgSeparator = ",";

            internal const string RoundName = "round";
            internal const string RoundDownName = "rounddown";

            internal const string AbsName = "abs";
            internal const string SqrtName = "sqrt";
            internal const string RootName = "root";
            internal const string LogName = "log";
            internal const string Log10Name = "log10";
            internal const string LnName = "ln";
            internal const string ExpName = "exp";

            internal const string SinName = "sin";
            internal const string CosName = "cos";
            internal const string TanName = "tan";
            internal const string AsinName = "asin";
            internal const string AcosName = "acos";
            internal const string AtanName = "atan";

            /// <summary>
            /// Higher values bind tighter. "^" (40) is above "*" (24), so "2*3^2" evaluates as
            /// 2*(3^2) = 18. "%" (32) is above "*", so "2*7%4" is 6.
            /// </summary>
            private static int GetPrecedence(string op)
            {
                switch (op)
                {
                    // Brackets and functions bind tightest at 64, then "@" and "\" at 50, so
                    // "1+2@3" is 1+3 = 4, then "!" at 48.
                    case "(":
                    case ")":
                        return 64;
                    default:
                        if (IsFunctionName(op))
                        {
                            return 64;
                        }
                        else
                        {
                            switch (op)
                            {
                                case "!":
                                    return 48;
                                case "@":
                                case "\\":
                                    return 50;
                                case "^":
                                    return 40;
                                case "*":
                                case "/":
                                    return 24;
                                case "%":
                                    return 32;
                                case "+":
                                case "-":
                                    return 4;
                                case "_":
                                    return 36;
                            }
                        }
                        // Anything else, including the "#" marker, gets 0, so PushOperator's loop
                        // stops at a marker.
                        return 0;
                }
            }

            /// <summary>
            /// ParseExpression checks these against a single character, so "log" and "root" count
            /// as binary only when ApplyTopOperator inspects the operator stack.
            /// </summary>
            static string[] BinaryOperators = new string[] { "*", "/", "-", "+", "^", "log", "root", "%", "\\", "@" };
            static string[] UnaryFunctions = new string[] { "round", "rounddown", "-", "sin", "cos", "tan", "asin", "acos", "atan",
                                                             "log10", "ln", "exp", "abs", "sqrt" };
            /// <summary>
            /// Characters that end an operand without implying multiplication; " " is the value of
            /// currentToken before the first read.
            /// </summary>
            static string[] Terminators = new string[] { "#", ";", "=", " ", ",", ")" };
            static string[] PostfixOperators = new string[] { "!" };

            /// <summary>
            /// ManageVar pushes these words as operators instead of looking them up, so no variable
            /// can be read under a name such as "sin"; "log" and "root" take two arguments, as in
            /// log(2,8).
            /// </summary>
            internal static string[] FunctionNames = new string[] { "round", "rounddown", "sin", "cos", "tan", "asin", "acos", "atan",
                                                             "log", "log10", "ln", "exp", "abs", "sqrt", "root" };

            static string[] RightAssociativeOperators = new string[] { "^" };
            /// <summary>
            /// A positive result means the stacked op1 is applied before op2 is pushed; a tie
            /// counts as positive, so "8-3-2" is (8-3)-2 = 3, but "^" against "^" gives -1, so
            /// 2^3^2 is 2^9 = 512.
            /// </summary>
            internal static int ComparePrecedence(string op1, string op2)
            {
                if (op1 == op2 && IsInArray(op1, RightAssociativeOperators))
                {
                    return -1; // for instance a^b^c = a^(b^c)
                }
                else if (GetPrecedence(op1) < GetPrecedence(op2))
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            internal static bool IsBinaryOperator(string op)
            {
                return IsInArray(op, BinaryOperators);
            }

            // mathematical function (trigonometric, etc.)
            internal static bool IsUnaryFunction(string op)
            {
                // Callers pass one character, so "-" is the only entry in this list that can
                // match; named functions are found by IsFunctionName once ManageVar has collected
                // the whole word.
                return IsInArray(op, UnaryFunctions);
            }

            // unary operators
            internal static bool IsPostfixOperator(string op)
            {
                return IsInArray(op, PostfixOperators);
            }

            // variable termination characters
            internal static bool IsTerminator(string op)
            {
                return IsInArray(op, Terminators);
            }

            /// <summary>
            /// Only ASCII letters and digits match, so a name stops at any other character, such as
            /// "_" or ".".
            /// </summary>
            internal static bool IsLetterOrDigit(string token)
            {
                //that covers variable names and function names
                return System.Text.RegularExpressions.Regex.IsMatch(token, @"[a-zA-Z0-9]");
            }

            internal static bool IsNumberChar(string token)
            {
                return System.Text.RegularExpressions.Regex.IsMatch(token, @"\d|\.");
            }

            internal static bool IsFunctionName(string op)
            {
                return IsInArray(op, FunctionNames);
            }

            /// <summary>
            /// Turns the prefix "-" into "_", which the operator stack treats as unary negation
            /// with its own precedence, apart from the binary "-".
            /// </summary>
            internal static string NormalizeOperator(string op)
            {
                switch (op)
                {
                    case "-":
                        return "_";
                    default:
                        return op;
                }
            }

            /// <summary>
            /// Makes the end marker readable in messages, as in "Missing token 'END'".
            /// </summary>
            internal static string DisplayToken(string op)
            {
                switch (op)
                {
                    case ";":
                        return "END";
                    default:
                        return op.ToString();
                }
            }
        }
        #endregion

        #region Types

        internal enum ValueKind
        {
            Numeric, Logic
        }

        #endregion
    }
}
