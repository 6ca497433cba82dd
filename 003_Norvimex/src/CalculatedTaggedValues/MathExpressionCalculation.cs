/*
 * Evaluates an = formula against one element's tagged values. GetCalculationResult upper-cases the
 * formula and pulls out candidate variable names. It swaps each name for the matching tagged
 * value, or for 0 when none matches or the value is empty, then hands the numeric text to
 * MathEvaluator. Whole-name matching and longest-first ordering keep a name from being replaced
 * inside a longer one.
 */
using Norvimex.ControlledElements;
using EA;
using MathEvaluation;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalculatedTaggedValues
{
    class MathExpressionCalculation : CalculationFunctionAbstract
    {
        protected MathEvaluator mathExpression;

        internal MathExpressionCalculation(CalculatedTaggedValue ctv, string sParameters) : base(ctv, sParameters)
        {
            mathExpression = new MathEvaluator(null);
        }

        internal override string GetCalculationResult(EA.Element element)
        {
            // This local string shadows the evaluator field, which is reached through
            // this.mathExpression below; a null element skips everything and returns null.
            string mathExpression = ParametersLine.ToUpper();
            if (element != null)
            {
                // Extract all tagged values available for element along with their values
                List<KeyValuePair<string, string>> namesWithValues = GetTaggedValuesForGivenElement(element, true);
                double theMathResult;

                // Extract variables names
                string[] vnames = ExtractVariableNames(mathExpression);

                // Substitute all variables names with their values
                foreach (string vname in vnames)
                {
                    bool bVarFound = false;
                    string theVarNameToDetect = vname.ToUpper();
                    foreach (KeyValuePair<string, string> vnameAndValue in namesWithValues)
                    {
                        string aVarName = vnameAndValue.Key;
                        // Keys were upper-cased when collected, so names match regardless of case;
                        // with duplicate tag names, the first in the sorted list wins because of
                        // the break.
                        bVarFound = aVarName.Equals(theVarNameToDetect);
                        if (bVarFound)
                        {
                            string aVarValueToUseForMathCalc = vnameAndValue.Value;
                            if (string.IsNullOrEmpty(aVarValueToUseForMathCalc))
                            {
                                aVarValueToUseForMathCalc = "0";
                            }
                            // With COST=5 and TAX=-1, "COST*2 - TAX" becomes "5*2 - (-1)" rather
                            // than "5*2 - -1".
                            if (aVarValueToUseForMathCalc.StartsWith("-"))
                            {
                                aVarValueToUseForMathCalc = "(" + aVarValueToUseForMathCalc + ")";
                            }
                            // Replaces every whole-name occurrence; names are
                            // sorted longest first so e.g. COSTTOTAL is substituted before COST.
                            mathExpression = ReplaceWholeName(mathExpression, aVarName, aVarValueToUseForMathCalc);
                            break;
                        }
                    }
                    if (!bVarFound)
                    {
                        // A name with no tagged value counts as zero, so a missing tag still
                        // leaves a numeric expression.
                        mathExpression = ReplaceWholeName(mathExpression, vname, "0");
                    }
                }

                theMathResult = 0.0;
                // A failed evaluation returns null; the strict flag and tag name are forwarded as
                // given.
                if (this.mathExpression.Evaluate(mathExpression, out theMathResult, CalculationFlags.IsStrictEvaluation, Definition.TagName))
                {
                    return theMathResult.ToString();
                }
            }
            return null;
        }

        string[] ExtractVariableNames(string sMathExpression)
        {
            // Splitting on operators and punctuation but not on spaces leaves tokens such as "
            // TAX", trimmed below; sorting the raw tokens longest first fixes the substitution
            // order.
            string[] words = sMathExpression.Split(new char[] { '(', ')', '+', '-', '*', '/', '\\', '@', '^', '!', '%', '#', ';', '=', ',' });
            System.Array.Sort(words, (x, y) => -1 * x.Length.CompareTo(y.Length));
            double res = 0.0;
            List<string> names = new List<string>();

            foreach (string aVarName in words)
            {
                string varName = aVarName;
                if (!string.IsNullOrEmpty(varName))
                {
                    varName = varName.Trim();
                }
                if (!string.IsNullOrEmpty(varName))
                {
                    // Numeric literals, and tokens whose lowercase form is a MathEvaluator
                    // function name, are not variables; for "COST*2 - TAX" the names are COST and
                    // TAX.
                    if (!double.TryParse(varName, out res))
                    {
                        if (!(MathEvaluator.ExpressionTokens.FunctionNames as IEnumerable<string>).Contains(varName.ToLower()))
                        {
                            names.Add(varName);
                        }
                     }
                }
            }

            return names.ToArray();
        }
        private static string ReplaceWholeName(string text, string name, string value)
        {
            string pattern = @"(?<!\w)" + Regex.Escape(name) + @"(?!\w)";
            // The lookarounds reject matches touching letters, digits or underscore; the lambda
            // returns the value literally, so characters such as $ are not read as group
            // references.
            return Regex.Replace(text, pattern, m => value);
        }

        List<KeyValuePair<string, string>> GetTaggedValuesForGivenElement(EA.Element element, bool bSetUpperCaseTvNames = false)
        {
            List<KeyValuePair<string, string>> resultList = new List<KeyValuePair<string, string>>();

            if (element != null)
            {
                foreach (EA.TaggedValue tv in element.TaggedValues)
                {
                    string aName = tv.Name;
                    if (!string.IsNullOrEmpty(aName) & bSetUpperCaseTvNames)
                    {
                        aName = aName.ToUpper();
                    }
                    string aValue = tv.Value;
                    resultList.Add(new KeyValuePair<string, string>(aName, aValue));
                }
            }

            // Sorted longest name first, the same order the variable names use.
            resultList.Sort((x, y) => y.Key.Length.CompareTo(x.Key.Length));

            return resultList;
        }
    }
}
