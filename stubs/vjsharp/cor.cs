// Stands in for com.ms.vjsharp.cor: the attributes the J# compiler put on the code (plain attributes, no behaviour).
using System;

namespace com.ms.vjsharp.cor
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class JavaFlagsAttribute : Attribute { public JavaFlagsAttribute(int iFlags) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class JavaInterfacesAttribute : Attribute { public JavaInterfacesAttribute(string iNames) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class JavaThrownExceptionsAttribute : Attribute { public JavaThrownExceptionsAttribute(string iNames) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InnerAttribute : Attribute { }
}
