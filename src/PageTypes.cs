/// <summary>
/// The pages of the game. None comes first, so a page type left at its default is no page.
/// </summary>
public enum PageTypes
{
    None,
    LoadingPage,
    TitlePage,
    GamePage
}
