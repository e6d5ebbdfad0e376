/*
 * A PropertyAttribute that marks a field and can carry an enum name.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute() {}
    public EnumFlagAttribute(string name) { enumName = name; }

    public string enumName;
}
