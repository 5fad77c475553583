// Stands in for the Unity engine: UnityEngine.Handheld and its movie modes; a movie is only logged.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Hidden = 3,
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit = 1,
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path);
            return true;
        }
    }
}
