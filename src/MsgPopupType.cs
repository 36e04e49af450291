/// <summary>
/// Choices for a message popup: OK alone, or OK and Cancel.
/// </summary>
public enum MsgPopupType
{
	OK,
	OKCancel,
}
