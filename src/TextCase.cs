/// <summary>
/// Stored by name in I18nKey JSON, so renaming a member breaks saved keys.
/// </summary>
public enum TextCase
{
	None,
	UpperCase,
	LowerCase,
	CamelCase
}
