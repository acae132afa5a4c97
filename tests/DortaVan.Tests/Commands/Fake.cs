using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DortaVan.Tests.Commands
{
    /// <summary>An interface whose named methods run the given calls; every other member gives a default (completed task).</summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private Dictionary<string, Func<object[], object>> _calls;

        public static T Of(params (string Method, Func<object[], object> Call)[] calls)
        {
            var proxy = Create<T, Fake<T>>();
            ((Fake<T>)(object)proxy)._calls = calls.ToDictionary(c => c.Method, c => c.Call);
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var type = method.ReturnType;
            var result = _calls.TryGetValue(method.Name, out var call) ? call(args) : null;
            if (type == typeof(Task))
                return result ?? Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && result is not Task)
            {
                var value = result ?? (type.GenericTypeArguments[0].IsValueType ? Activator.CreateInstance(type.GenericTypeArguments[0]) : null);
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GenericTypeArguments[0]).Invoke(null, new[] { value });
            }
            return result ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
        }
    }
}
