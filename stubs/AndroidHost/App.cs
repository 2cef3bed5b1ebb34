// Stand-in for the Android device: names the app it runs.
namespace AndroidHost
{
    static class App
    {
        public static System.Reflection.Assembly Assembly => typeof(Milanor.Building.App.Droid.App).Assembly;
    }
}
