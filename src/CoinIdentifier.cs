using System;
using UnityEngine;

[Serializable]
public class CoinIdentifier
{
    public enum Type
    {
        Bronze,
        Silver,
        Gold
    }
    
    /// <summary>
    /// Defaults to Bronze, the zero value, when built with no argument.
    /// </summary>
    public Type type;
    
    //We define this standard constructor because we might want to alter the coin type before we start using it.
    public CoinIdentifier() {}
    
    public CoinIdentifier(Type type)
    {
        this.type = type;
    }
}
