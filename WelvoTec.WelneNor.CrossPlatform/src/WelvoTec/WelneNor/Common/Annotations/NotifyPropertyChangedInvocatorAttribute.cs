using System;

namespace WelvoTec.WelneNor.Common.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged (for code analysis only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
