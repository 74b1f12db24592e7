/*
 * Holds a person's id, humanity, idea and character values, first and last name, and school, and
 * builds name and character display strings from them. IsManager is virtual and returns false
 * here, so subclasses can override it.
 */
using System;

public class Person
{

	private int id;
	private int humanity;
	private int character;//0:王様 1：軍人 2:学者 3：職人
	private int idea;
	private String nameFirst;//苗字
	private String nameLast;//名前
	private School schoolBelong;
	public int Humanity{get{return humanity;}set{humanity=value;}}
	public int Idea{get{return idea;}set{idea=value;}}
	public int Character{get {return character;}set { character = value;}}
	public enum PersonCharacter { King, Scholar , Artist, Soldier}
	public School SchoolBelong { get { return schoolBelong; } set { schoolBelong = value;} }
	public string NameFirst{get { return nameFirst; } set { nameFirst = value;}}
	public string NameLast{get { return nameLast; } set { nameLast = value;}}
	/// <summary>
	/// NameFull joins the two parts with no separator, while NameFullNamePlate puts a single space
	/// between them.
	/// </summary>
	public string NameFull{get { return nameFirst + nameLast; } }
	public string NameFullNamePlate{get { return nameFirst + " " + nameLast; } }

	public int Id{get{return id;}set{id=value;}}

	public virtual bool IsManager{get {return false; } }

	public string CharacterString()
	{
		string str = "";
		// Values 0, 1 and 2 get their own labels, and any other value, including negatives or
		// numbers above 3, falls through to the last label.
		if (character == 0) { str += "王様"; }
		else if (character == 1) { str += "軍人"; }
		else if (character == 2) { str += "学者"; }
		else { str += "職人"; }
		return str;
	}
}
