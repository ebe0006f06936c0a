using UnityEngine;

/// <summary>
/// One argument or output of a SequenceAction. An argument that takes input from another action
/// reads that action's output (inputAction, output inputIndex) in place of its stored value.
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
	public SequenceAction inputAction;
	public int inputIndex;

	object Value () { return takesInputAction && inputAction != null ? inputAction.GetOutputValue(inputIndex) : value; }

	public GameObject ValueAsGameObject () { return Value() as GameObject; }
	public string ValueAsString () { return Value() as string; }
	public float ValueAsFloat () { object v = Value(); return v is float ? (float)v : v is int ? (int)v : 0f; }
	public bool ValueAsBool () { object v = Value(); return v is bool && (bool)v; }
	public int ValueAsInt () { object v = Value(); return v is int ? (int)v : v is float ? (int)(float)v : 0; }
}
