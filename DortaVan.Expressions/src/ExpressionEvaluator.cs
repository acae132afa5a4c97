/*
 * Evaluates NCalc expression strings against one input value, bound to the parameter x, and casts
 * the result to the caller's type. Evaluate builds a new Expression on each call, attaches
 * EvaluateFunction as the handler NCalc calls for function names, binds the input, and only then
 * evaluates. EvaluateFunction adds byte-array number readers and string tests.
 */
using NCalc;
using System;

namespace DortaVan.Expressions
{
    public class ExpressionEvaluator : IExpressionEvaluator
    {
        public TResult Evaluate<TInput, TResult>(string expression, TInput input, TResult @default)
        {
            // A null or empty expression is never parsed; the caller's default comes back instead.
            if (expression == null || string.IsNullOrEmpty(expression))
            {
                return @default;
            }

            var exp = new Expression(expression);
            exp.EvaluateFunction += EvaluateFunction;
            exp.Parameters["x"] = input;
            // The boxed result must already be a TResult, or the cast throws.
            return (TResult)exp.Evaluate();
        }

        private static void EvaluateFunction(string name, FunctionArgs args)
        {
            // All arguments are evaluated first, whatever the function name.
            var argValues = args.EvaluateParameters();

            if (name == "ToInt16")
            {
                // The second argument is the start index into the byte array and must box an int.
                args.Result = BitConverter.ToInt16((byte[])argValues[0], (int)argValues[1]);
            }
            else if (name == "ToUInt16")
            {
                args.Result = BitConverter.ToUInt16((byte[])argValues[0], (int)argValues[1]);
            }
            else if (name == "ToUInt32")
            {
                args.Result = BitConverter.ToUInt32((byte[])argValues[0], (int)argValues[1]);
            }
            else if (name == "StartsWith")
            {
                args.Result = ((string)argValues[0]).StartsWith((string)argValues[1]);
            }
            else if (name == "Contains")
            {
                args.Result = ((string)argValues[0]).Contains((string)argValues[1]);
            }
            else if (name == "EndsWith")
            {
                args.Result = ((string)argValues[0]).EndsWith((string)argValues[1]);
            }
            else
            {
                // Any other function name fails the whole evaluation.
                throw new NotImplementedException($"Expression {name} not implemented. Add impl to {nameof(EvaluateFunction)}");
            }
        }
    }
}
