using System;

/// <summary>
/// Global-namespace twin of the marker attribute in the Ixdalor namespace.
/// </summary>
public class MonoPInvokeCallbackAttribute : System.Attribute
{
    private Type type;
    public MonoPInvokeCallbackAttribute( Type t ) { type = t; }
}
