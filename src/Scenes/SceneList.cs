using UnityEngine.StandIn;

namespace Agenda.Scenes
{
    /// <summary>
    /// The scenes in build order, as the build settings listed them: 0 splash, 1 menu, 2 gameplay.
    /// </summary>
    public static class SceneList
    {
        public static void Register()
        {
            BuildSettings.AddScene("splash", SplashScene.Build);
            BuildSettings.AddScene("menu", MenuScene.Build);
            BuildSettings.AddScene("gameplay", () => new GameplayScene().Build());
        }
    }
}
