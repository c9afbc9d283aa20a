/// <summary>
/// The kinds of message box that ShowMessageBox takes but doesn't read.
/// </summary>
public enum MainMenuUiMessageBoxType
{
    Message
}
