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
