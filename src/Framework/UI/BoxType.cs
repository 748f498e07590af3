/// <summary>
/// Box names; each name is also its prefab name under UIWidgets.
/// </summary>
public enum BoxType
{
    ConfirmBox,
    PayBox,
    NoticeBox,
    LoadingBox,
}
