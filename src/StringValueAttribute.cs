/*
 * Stores a string on enum fields and reads it back by reflection. getStringValue looks up the
 * field named by the value's ToString and returns the text of its first StringValueAttribute, or
 * null when it has none.
 */
using System;

/// <summary>
/// The text of an enum value, read with StringValueAttribute.getStringValue.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StringValueAttribute : Attribute
{
	private readonly string value;

	public StringValueAttribute(string value)
	{
		this.value = value;
	}

	public string getValue()
	{
		return value;
	}

	public static string getStringValue(Enum enumValue)
	{
		StringValueAttribute[] attributes = (StringValueAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
		return attributes.Length > 0 ? attributes[0].getValue() : null;
	}
}
