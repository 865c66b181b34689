/// <summary>
/// The types that the symbol table keeps a value for.
/// </summary>
public enum tokenType { INT, BOOL }

/// <summary>
/// Symbol table entry; Generator sets type, id and only the value field that matches type.
/// </summary>
public class CompToken {
	public tokenType type;
	public string id = "";
	public string stringVal = "";
	public bool boolVal;
	public int integerVal;
	public bool constant;
	
}
