using System.IO;

public static class WriteTempFileUtils
{
    public static string ExtractDirectory(string path) => Path.GetDirectoryName(Path.GetFullPath(path));

    // Does nothing when the directory exists.
    public static void CreateDirectory(string directory) => Directory.CreateDirectory(directory);
}
