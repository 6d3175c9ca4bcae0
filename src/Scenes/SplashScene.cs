namespace Agenda.Scenes
{
    public static class SplashScene
    {
        public static void Build()
        {
        }
    }
}
