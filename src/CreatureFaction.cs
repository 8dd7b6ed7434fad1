/*
 * Wraps a creature's faction enum in a serializable class, with accessors, a comparison by faction
 * value and a conversion to a display name.
 */
using System;
using UnityEngine;

[Serializable]
public class CreatureFaction
{
    public enum Type
    {
        /// <summary>
        /// Numbering starts at 1, so a field left at its default of 0 (as after the parameterless
        /// constructor) matches no named faction.
        /// </summary>
        Red = 1,
        Blue = 2,
        Green = 3,
    }
    
    public Type type;
    
    //We define this standard constructor because we might want to alter the creature type before we start using it.
    public CreatureFaction() {}
    
    public CreatureFaction(Type type)
    {
        this.type = type;
    }
    
    public void SetFactionType(Type type)
    {
        this.type = type;
    }
    
    public Type GetFactionType()
    {
        return type;
    }
    
    public bool IsEqual(CreatureFaction otherFaction)
    {
        // Compares only the enum values; a null otherFaction throws when its getter is called.
        return (this.GetFactionType() == otherFaction.GetFactionType());
    }
    
    public string FactionToString()
    {
        switch (type)
        {
            case CreatureFaction.Type.Red:
                return "Red";
            case CreatureFaction.Type.Blue:
                return "Blue";
            case CreatureFaction.Type.Green:
                return "Green";
            // Reached for any unnamed value, such as 0, so callers can receive null.
            default:
                return null;
        }
    }
}
