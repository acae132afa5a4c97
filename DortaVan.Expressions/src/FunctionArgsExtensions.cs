// NCalcSync 7.x renamed NCalc's FunctionArgs and dropped its EvaluateParameters(); this restores both for ExpressionEvaluator.
global using FunctionArgs = NCalc.Handlers.FunctionEventArgs;

namespace DortaVan.Expressions
{
    internal static class FunctionArgsExtensions
    {
        public static object[] EvaluateParameters(this FunctionArgs args)
        {
            var values = new object[args.Parameters.Count];
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = args.Parameters.Evaluate(i);
            }

            return values;
        }
    }
}
