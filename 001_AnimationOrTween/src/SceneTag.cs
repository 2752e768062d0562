/// <summary>
/// Six scene identifiers, from LoginScene at 0 through sce_japan at 5.
/// </summary>
public enum SceneTag
{
    LoginScene,

    LoadingScene,

    TestScene,

    DressingRoomScene,

    MainGameScene,

    sce_japan
}
