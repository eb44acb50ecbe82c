using System;

namespace Truck.Unity.Configuration.Lib.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could be <c>null</c> sometimes,
    /// so the check for <c>null</c> is necessary before its usage
    /// </summary>
    [AttributeUsage(
       AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
       AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
        public CanBeNullAttribute() { }
    }

    /// <summary>
    /// Indicates that the value of the marked element could never be <c>null</c>
    /// <para><code><![CDATA[
    /// [NotNull. Pending] object Foo() {
    ///   return null; // Warning: Possible "null"
    /// }
    /// ]]></code></para>
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
        public NotNullAttribute() { }
    }

    /// <summary>
    /// Marks method with printf-like format string (e.g. String.Format),
    /// so compiler will check according to it
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <param name="formatParameterName">Specifies what parameter is a format string 
        /// (e.g.  <c>String.Format(string format, params object[] args)</c> - "format")</param>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// The constructor stores the given name as is; nothing here checks it for null.
        /// </summary>
        [NotNull]
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Marks method parameter like this:
    /// <code>
    /// void Foo(string name, int num, [InvokerParameterName] arg1, arg2, arg3) { ... }
    /// </code>
    /// А compiler will understand it like a call to Foo method with signature:
    /// <code>
    /// void Foo(string name, int num, int arg1) { ... }
    /// </code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    { }

    /// <summary>
    /// Only the one-argument constructor sets ParameterName; the parameterless one leaves it at its
    /// default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]

    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        [NotNull]
        public string ParameterName { get; private set; }

        public NotifyPropertyChangedInvocatorAttribute() { }

        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }
    }

    /// <summary>
    /// AllowMultiple is true, so one method can carry several contract annotations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]

    public sealed class ContractAnnotationAttribute : Attribute
    {
        [NotNull]
        public string Contract { get; private set; }
        public bool ForceFullStates { get; private set; }

        /// <summary>
        /// Same as passing forceFullStates as false.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false)
        { }

        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
        {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }
    }

    /// <summary>
    /// AttributeTargets.All lets this mark any element, unlike the attributes above.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]

    public sealed class LocalizationRequiredAttribute : Attribute
    {
        public bool Required { get; private set; }

        /// <summary>
        /// Without an argument the element is marked as requiring localization (Required is true).
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }
    }
}
