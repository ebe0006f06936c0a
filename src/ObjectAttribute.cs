using UnityEngine;

/// <summary>
/// One argument or output of a SequenceAction.
/// </summary>
[System.Serializable]
public class ObjectAttribute
{
	public enum Type {
		GAMEOBJECT,
		STRING,
		FLOAT,
		INT,
		BOOL
	}

	public string name = string.Empty;
	public Type attributeType;
	public bool takesInputAction;
	public object value;

	public GameObject ValueAsGameObject () { return value as GameObject; }
	public string ValueAsString () { return value as string; }
	public float ValueAsFloat () { return value is float ? (float)value : 0f; }
	public bool ValueAsBool () { return value is bool && (bool)value; }
	public int ValueAsInt () { return value is int ? (int)value : 0; }
}
