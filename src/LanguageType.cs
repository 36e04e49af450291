// Saved in PlayerPrefs as its value; Korean has no column in the dictionary table.
public enum LanguageType
{
	Korean,
	English,
}
