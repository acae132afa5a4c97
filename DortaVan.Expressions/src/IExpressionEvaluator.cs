/*
 * Evaluates an expression string against one input, with a fallback default.
 */
namespace DortaVan.Expressions
{
    public interface IExpressionEvaluator
    {
        TResult Evaluate<TInput, TResult>(string expression, TInput input, TResult @default);
    }
}
