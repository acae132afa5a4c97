using System;

namespace BrameVex.Platform.Attributes
{
    /// <summary>
    /// Marks the constructor the container is to use when a type has more than one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
    public sealed class AutofacRegisterConstructorAttribute : Attribute
    {
    }
}
