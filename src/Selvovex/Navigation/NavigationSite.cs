namespace Selvovex.Navigation
{
    /// <summary>
    /// Represents available game scenes.
    /// </summary>
    public enum NavigationSite { Intro = 1, Gameplay = 2, Outro = 3, Shop = 4, Credit = 5 };
}
